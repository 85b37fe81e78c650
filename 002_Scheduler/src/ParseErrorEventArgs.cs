/*
 * Event data that carries one error message string for a failed parse.
 */
using System;

namespace Scheduler
{
    public class ParseErrorEventArgs: EventArgs
    {
        public ParseErrorEventArgs(string message)
        {
            ErrorMessage = message;
        }
        
        public string ErrorMessage { get; private set; }
    }
}
