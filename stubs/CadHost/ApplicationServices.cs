/*
 * Stand-in for the CAD host's application services, which can't run here. One process-wide
 * application holds one open drawing, a table of system variables and a COM-like application
 * object whose Preferences.Files.SupportPath can be read and written by reflection. Only the
 * members that iutility calls are here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Teigha.DatabaseServices;

namespace Bricscad.ApplicationServices
{
    public static class Application
    {
        static readonly Dictionary<string, object> systemVariables =
            new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                { "ATTDIA", (short)1 },
                { "ATTREQ", (short)1 },
                { "TEXTSTYLE", "Standard" },
                { "TEXTSIZE", 2.5 },
            };

        public static DocumentCollection DocumentManager { get; } = new DocumentCollection();

        public static object AcadApplication { get; } = new AcadApplication();

        /// <summary>
        /// An unknown name throws, as the host does.
        /// </summary>
        public static object GetSystemVariable(string name)
        {
            if (!systemVariables.ContainsKey(name))
                throw new ArgumentException("eInvalidInput: unknown system variable " + name);
            return systemVariables[name];
        }

        /// <summary>
        /// The value is stored as the variable's own type, so a value that can't be converted to
        /// it throws, and so does an unknown name.
        /// </summary>
        public static void SetSystemVariable(string name, object value)
        {
            object current = GetSystemVariable(name);
            systemVariables[name] = Convert.ChangeType(value, current.GetType());
        }
    }

    public class DocumentCollection
    {
        public Document MdiActiveDocument { get; } = new Document();
    }

    public class Document
    {
        public Database Database { get; } = new Database();

        /// <summary>
        /// Strings sent with SendStringToExecute, oldest first, waiting for the command line.
        /// </summary>
        public Queue<string> PendingCommands { get; } = new Queue<string>();

        public IDisposable LockDocument()
        {
            return new DocumentLock();
        }

        public void SendStringToExecute(string command, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            PendingCommands.Enqueue(command);
        }
    }

    public class DocumentLock : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class AcadApplication
    {
        public AcadPreferences Preferences { get; } = new AcadPreferences();
    }

    public class AcadPreferences
    {
        public AcadPreferencesFiles Files { get; } = new AcadPreferencesFiles();
    }

    public class AcadPreferencesFiles
    {
        public string SupportPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Support");
    }
}
