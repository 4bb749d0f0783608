// Stand-in for AutoCAD, the host program: it does only the host's part that starts an add-in. It loads
// the add-in, runs the commands typed on standard input and raises the document's events around each.
using System;
using System.Collections.Generic;
using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCAD
{
    public class Host
    {
        private readonly List<IExtensionApplication> pApplications = new List<IExtensionApplication>();
        private readonly Dictionary<string, MethodInfo> pCommands = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);
        private readonly Document pDocument = new Document();

        /// <summary>
        /// Loads the add-in: initializes its extension applications, registers its commands and opens
        /// one drawing.
        /// </summary>
        public Host(Assembly addIn)
        {
            foreach (Type myType in addIn.GetExportedTypes())
            {
                if (!myType.IsAbstract && typeof(IExtensionApplication).IsAssignableFrom(myType))
                {
                    IExtensionApplication myApplication = (IExtensionApplication)Activator.CreateInstance(myType);
                    myApplication.Initialize();
                    pApplications.Add(myApplication);
                }
                foreach (MethodInfo myMethod in myType.GetMethods(BindingFlags.Public | BindingFlags.Static))
                {
                    CommandMethodAttribute myAttribute = myMethod.GetCustomAttribute<CommandMethodAttribute>();
                    if (myAttribute != null)
                        pCommands[myAttribute.GlobalName] = myMethod;
                }
            }
            Application.DocumentManager.MdiActiveDocument = pDocument;
        }

        /// <summary>
        /// Runs one typed line: the command's name, then the handles of the objects that it changes.
        /// </summary>
        public void Execute(string line)
        {
            string[] myWords = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (myWords.Length == 0)
                return;
            string myName = myWords[0].ToUpperInvariant();
            MethodInfo myCommand;

            pDocument.RaiseCommandWillStart(myName);
            if (pCommands.TryGetValue(myName, out myCommand))
            {
                myCommand.Invoke(null, null);
            }
            else
            {
                for (int i = 1; i < myWords.Length; i++)
                {
                    DBObject myObject = new DBObject(new ObjectId(myWords[i]));
                    if (myName == "ERASE")
                        pDocument.Database.RaiseObjectErased(myObject, true);
                    else
                        pDocument.Database.RaiseObjectModified(myObject);
                }
            }
            pDocument.RaiseCommandEnded(myName);
            pDocument.Editor.RaiseEnteringQuiescentState();
        }

        public void Unload()
        {
            foreach (IExtensionApplication myApplication in pApplications)
                myApplication.Terminate();
        }

        public static void Main(string[] args)
        {
            Host myHost = new Host(Assembly.LoadFrom(args[0]));
            string myLine;
            while ((myLine = Console.ReadLine()) != null)
                myHost.Execute(myLine);
            myHost.Unload();
        }
    }
}
