/*
 * Adds a TopTemplates object that each MenuCommands instance creates for itself.
 */
using AutoCAD;
using System.Windows.Forms;

namespace GARDENIA.BIM
{
    public partial class MenuCommands
    {
        private TopTemplates dsTopTemplates = new TopTemplates();
    }
}
