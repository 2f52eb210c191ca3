/*
 * Keeps one CodeTemplateHierarchy for each database provider guid. Each hierarchy reads a folder
 * under the user's application data. On the first request for a provider whose folder does not
 * exist, the folder is seeded from the templates shipped beside the assembly. Initialize registers
 * the manager as the ICodeTemplateManager service once and creates the code templates tool window
 * if it is missing; that window then gets hierarchies through the indexer. Hierarchies are cached
 * under a lock, so all callers share one instance per provider.
 */
using System;
using System.Collections;
using System.IO;
using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools.CodeTemplates
{
    /// <summary>
    /// Keeps one code template tree per database provider, below the user's application data
    /// folder (&lt;config folder&gt;\CodeTemplates\&lt;provider guid&gt;).
    /// </summary>
    internal class CodeTemplateManager : ICodeTemplateManager
    {
        /// <summary>
        /// Maps a provider Guid to its IHierarchy; the table is also the object locked by the
        /// indexer.
        /// </summary>
        private Hashtable hierarchies = new Hashtable();

        /// <summary>
        /// Publishes the template manager service.
        /// </summary>
        public static void Initialize()
        {
            // Both checks come first, so repeated calls add neither a second service nor a second
            // tool window.
            if (!ServiceManager.IsServiceLoaded(typeof(ICodeTemplateManager)))
                ServiceManager.AddService(typeof(ICodeTemplateManager), new CodeTemplateManager());
            if (ServiceManager.Windows != null && ServiceManager.Windows.FindToolWindow(ConfigRes.CodeTemplatesWindowId) == null)
                ServiceManager.Windows.CreateToolWindow(new ControlCreatorCallback(CodeTemplatesControl.CodeTemplatesControlCreator),
                    SR.CodeTemplatesCaption, ServiceManager.ImageRepository.GetImage(1200), ConfigRes.CodeTemplatesWindowId);
        }

        public static string TemplatesFolder
        {
            get
            {
                string config = ServiceManager.Globals[ConfigRes.ConfigFolder] as string;
                string baseFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                // Backslashes in the configured folder become the platform separator and a
                // trailing separator is dropped; a config value of "A\B\" gives
                // "<AppData>\A\B\CodeTemplates", and no config gives "<AppData>\CodeTemplates".
                if (config != null)
                    baseFolder = Path.Combine(baseFolder, config.Replace('\\', Path.DirectorySeparatorChar).TrimEnd(Path.DirectorySeparatorChar));
                return Path.Combine(baseFolder, "CodeTemplates");
            }
        }

        /// <summary>
        /// A new template folder starts with the templates shipped beside the program
        /// (CodeTemplates\&lt;provider guid&gt;).
        /// </summary>
        private static void CopyShippedTemplates(Guid providerId, string folder)
        {
            // The "B" format writes the guid in braces with hyphens, the same form the indexer
            // uses for the per-provider folder name.
            string shipped = Path.Combine(Path.Combine(Path.GetDirectoryName(typeof(CodeTemplateManager).Assembly.Location), "CodeTemplates"), providerId.ToString("B"));
            if (!Directory.Exists(shipped))
                return;
            Directory.CreateDirectory(folder);
            // Only the *.snippet files directly in the shipped folder are copied, not subfolders;
            // File.Copy does not overwrite, which holds here because the target folder did not
            // exist before this call.
            foreach (string file in Directory.GetFiles(shipped, "*.snippet"))
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        }

        public IHierarchy this[Guid providerId]
        {
            get
            {
                lock (hierarchies)
                {
                    IHierarchy hierarchy = hierarchies[providerId] as IHierarchy;
                    if (hierarchy == null)
                    {
                        // Any failure while copying or building the hierarchy is traced and null
                        // is returned; nothing is cached, so the next access tries again.
                        try
                        {
                            string folder = Path.Combine(TemplatesFolder, providerId.ToString("B"));
                            // Seeding happens only when the folder is absent; an existing folder,
                            // even an empty one, is never refilled, so templates the user deleted
                            // stay deleted.
                            if (!Directory.Exists(folder))
                                CopyShippedTemplates(providerId, folder);
                            hierarchy = new CodeTemplateHierarchy(folder);
                            hierarchies[providerId] = hierarchy;
                        }
                        catch (Exception e)
                        {
                            Tracer.WriteException(e);
                        }
                    }
                    return hierarchy;
                }
            }
        }
    }
}
