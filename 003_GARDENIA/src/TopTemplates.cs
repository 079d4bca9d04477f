using System.Data;

namespace GARDENIA
{
    /// <summary>
    /// The corridor plan templates file (GARDENIA_CutFill_xmlCorridorPlanData.xml) as a typed data
    /// set in its plainest form: the commands only create, write and read it.
    /// </summary>
    public partial class TopTemplates : DataSet
    {
        public TopTemplates()
        {
            DataSetName = "TopTemplates";
        }
    }
}
