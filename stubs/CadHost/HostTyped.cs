// Stand-in for the CAD host: text sent to its command line by a plug-in, run at once as if typed.
namespace CadHost
{
    public static partial class Host
    {
        /// <summary>Queues the text as typed input and runs the commands it holds until it is used up.</summary>
        internal static void RunTyped(string text)
        {
            Send(text);
            while (pending.Count > 0)
            {
                string line = Ask("Command: ");
                if (line == null)
                    break;
                if (line.Length > 0)
                    Execute(line);
            }
        }
    }
}
