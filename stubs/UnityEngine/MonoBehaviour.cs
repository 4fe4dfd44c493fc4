// Stand-in for Unity's Behaviour and MonoBehaviour: messages found by name on the script's type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                MonoBehaviour b = this as MonoBehaviour;
                if (b == null || destroyed) return;
                if (value) b.Wake();
                else b.Disable();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private MessageTable m_Messages;

        internal bool awoken;
        internal bool enableSent;
        internal bool started;

        internal MessageTable Messages { get { return m_Messages ?? (m_Messages = MessageTable.For(GetType())); } }

        public void Invoke(string methodName, float time)
        {
            Engine.invokes.Add(new Engine.PendingInvoke { target = this, method = methodName, due = Time.time + time, order = Engine.invokeOrder++ });
        }

        // Awake if never awoken, then OnEnable if enabled (the object is active in the hierarchy).
        internal void Wake()
        {
            if (destroyed || !gameObject.activeInHierarchy) return;
            if (!awoken)
            {
                awoken = true;
                Send("Awake", null);
            }
            if (enabledValue && !enableSent && !destroyed && gameObject.activeInHierarchy)
            {
                enableSent = true;
                Send("OnEnable", null);
            }
        }

        internal void Disable()
        {
            if (!enableSent) return;
            enableSent = false;
            Send("OnDisable", null);
        }

        internal void Send(string message, object arg)
        {
            Call(Messages.Get(message), arg);
        }

        // Calls the message with no argument or with arg, as the method declares; exceptions are logged and the loop goes on.
        internal void Call(MessageTable.Message m, object arg)
        {
            if (m == null) return;
            try
            {
                m.method.Invoke(this, m.takesArg ? new object[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }
    }

    // The message methods of one script type, looked up by name once.
    internal sealed class MessageTable
    {
        internal sealed class Message
        {
            public MethodInfo method;
            public bool takesArg;
        }

        private static readonly Dictionary<Type, MessageTable> s_Tables = new Dictionary<Type, MessageTable>();
        private readonly Dictionary<string, Message> m_ByName = new Dictionary<string, Message>();
        private readonly Type m_Type;
        internal readonly Message FixedUpdate, Update, LateUpdate, OnRenderObject;

        private MessageTable(Type type)
        {
            m_Type = type;
            FixedUpdate = Get("FixedUpdate");
            Update = Get("Update");
            LateUpdate = Get("LateUpdate");
            OnRenderObject = Get("OnRenderObject");
        }

        internal static MessageTable For(Type type)
        {
            MessageTable table;
            if (!s_Tables.TryGetValue(type, out table))
            {
                table = new MessageTable(type);
                s_Tables[type] = table;
            }
            return table;
        }

        internal Message Get(string message)
        {
            Message found;
            if (m_ByName.TryGetValue(message, out found)) return found;
            for (Type t = m_Type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters)
                    {
                        found = new Message { method = m, takesArg = m.GetParameters().Length == 1 };
                        break;
                    }
                }
            }
            m_ByName[message] = found;
            return found;
        }
    }
}
