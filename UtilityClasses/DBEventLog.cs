/*
 * Writes entries to the Windows event log, taking message templates from the calling assembly's
 * resources, keyed by members of the enum T. Write finds the caller's assembly, fills the cache
 * through Initialise on first use, then formats the chosen template with the given arguments.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace UtilityClasses
{
    public class DBEventLog<T>
    {
        private static readonly Dictionary<string, Dictionary<T, string>> Messages = new Dictionary<string, Dictionary<T, string>>();

        public static void Write(EventLogEntryType level, T id, params object[] args)
        {
            var callerAssembly = Assembly.GetCallingAssembly();
            var assemblyName = callerAssembly.GetName().Name;
            // Messages are loaded once per assembly and cached for the life of the process; the
            // cache is shared by every thread, so it is only touched under its lock.
            string s, message;
            lock (Messages)
            {
                if (!Messages.ContainsKey(assemblyName))
                    Initialise(assemblyName, callerAssembly);
                // T must be an enum with a member named Source; its message is used as the event
                // source name, and Enum.Parse throws if there is no such member.
                s = Messages[assemblyName][(T)Enum.Parse(typeof(T), "Source")];
                message = Messages[assemblyName][id];
            }
            // An unregistered source drops the entry silently; unboxing id to int requires T's
            // underlying type to be int.
            if (EventLog.SourceExists(s))
                new Thread(() => EventLog.WriteEntry(s, string.Format(message, args), level, (int)(object)id)).Start();
        }

        private static void Initialise(string assemblyName, Assembly callerAssembly)
        {
            var assemblyMessages = new Dictionary<T, string>();
            var resourceBaseName = assemblyName.Equals("RenlaLor") ? "RenreMex" : assemblyName;
            var resourceMan = new ResourceManager(resourceBaseName + ".Properties.Resources", callerAssembly);
            foreach (T id in Enum.GetValues(typeof(T)))
            {
                // Keys are Event_ plus the member name, so member Source reads Event_Source.
                var resourceName = "Event_" + id;
                var resourceValue = resourceMan.GetString(resourceName, CultureInfo.CurrentUICulture);
                assemblyMessages.Add(id, resourceValue);
            }
            Messages[assemblyName] = assemblyMessages;
        }
    }
}
