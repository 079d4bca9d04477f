using System;

namespace CS
{
    /// <summary>
    /// The program's error trace: each message goes to the standard error stream.
    /// </summary>
    public static class ErrorSystem
    {
        public static void TraceService(string message)
        {
            Console.Error.WriteLine(message);
        }
    }
}
