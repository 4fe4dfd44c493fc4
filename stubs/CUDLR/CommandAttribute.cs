// Stand-in for the CUDLR add-on (remote debug console): only the attribute that marks console commands.
using System;

namespace CUDLR
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class CommandAttribute : Attribute
    {
        public string m_command;
        public string m_help;
        public bool m_runOnMainThread;

        public CommandAttribute(string cmd, string help, bool runOnMainThread = true)
        {
            m_command = cmd;
            m_help = help;
            m_runOnMainThread = runOnMainThread;
        }
    }
}
