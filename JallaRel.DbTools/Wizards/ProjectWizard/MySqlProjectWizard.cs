/*
 * Builds MySQL database projects on top of the generic project wizard. The base Execute calls
 * InitObjectTypes to learn which object types to script and which folder each goes in, then calls
 * PrepareAndGenerate. When scripts are split per object, this class brackets the deploy order with
 * a pre-deployment file that saves and turns off FOREIGN_KEY_CHECKS and a post-deployment file
 * that restores it. In single-script mode the same statements wrap the one script instead.
 */
namespace JallaRel.DbTools.Wizards.ProjectWizard
{
	using System.IO;
	using JallaRel.DbTools;
	using JallaRel.DbTools.MySql;
	using JallaRel.DbTools.Projects;
	using System.Collections;

	internal class MySqlProjectWizard : ProjectWizard
	{

		/// <summary>
		/// Constructor
		/// </summary>
		public MySqlProjectWizard() : base(typeof(MySqlProviderModule).GUID)
		{
			// With this set, the object page is followed by the project options page, skipping the
			// DDL options page.
			hideOptionsPage = true;
		}
		/// <summary>
		/// overrides <see cref="ProjectWizard.InitObjectTypes"/> and is called to init object directories before generating script
		/// </summary>
		protected override void InitObjectTypes()
		{
			objectDirectories = new Hashtable();
			objectDirectories["Table"] = GlossaryRes.Tables;
			objectDirectories["View"] = GlossaryRes.Views;
			objectDirectories["Udf"] = GlossaryRes.Udfs;
			objectDirectories["Trigger"] = GlossaryRes.Triggers;
			objectDirectories["Function"] = GlossaryRes.Functions;
			objectDirectories["Procedure"] = GlossaryRes.Procedures;
			objectDirectories["Event"] = GlossaryRes.Events;
		}
		/// <summary>
		/// <seealso cref="ProjectWizard.GetDatabases"/>
		/// </summary>
		public override string[] GetDatabases(IDataConnection connection)
		{
			if (connection != null)
			{
				return connection.ConnectionSupport.GetDatabaseNames(false);
			}
			// The base class returns an empty array.
			return base.GetDatabases(connection);
		}

		#region generate script
		protected override void PrepareAndGenerate()
		{
			ProjectFile preProjectFile = null;
			ProjectFile postProjectFile = null;
			if (!ImportIntoSingleScript)
			{
				preProjectFile = AddProjectItem("PreDeployment.sql",
					"/*!40014 SET @OLD_FOREIGN_KEY_CHECKS=@@FOREIGN_KEY_CHECKS, FOREIGN_KEY_CHECKS=0 */;\r\n\r\n".Trim());
				postProjectFile = AddProjectItem("PostDeployment.sql",
					"\r\n/*!40014 SET FOREIGN_KEY_CHECKS=@OLD_FOREIGN_KEY_CHECKS */;".Trim());
			}
			// Base generation replaces DeployOrder with a new list, so the pre and post files can
			// be placed only after it returns: pre first, post last.
			base.PrepareAndGenerate();
			if (!ImportIntoSingleScript)
			{
				((ProjectHierarchy)Project).DeployOrder.Insert(0, preProjectFile);
				((ProjectHierarchy)Project).DeployOrder.Add(postProjectFile);
			}
		}

		protected override void WriteSingleFile(string fileName, string ddlScript)
		{
			base.WriteSingleFile(fileName, "/*!40014 SET @OLD_FOREIGN_KEY_CHECKS=@@FOREIGN_KEY_CHECKS, FOREIGN_KEY_CHECKS=0 */;\r\n\r\n" + ddlScript +
				"\r\n\r\n/*!40014 SET FOREIGN_KEY_CHECKS=@OLD_FOREIGN_KEY_CHECKS */;");
		}

		private ProjectFile AddProjectItem(string fileName, string content)
		{
			ProjectNode parent = (ProjectNode)Project.GetChild(null, 0);
			string itemFilePath = Path.Combine(Path.GetDirectoryName(Project.ProjectPath), fileName);
			using (StreamWriter sw = new StreamWriter(itemFilePath, false))
			{
				sw.Write(content);
			}
			// Recording the lower-cased path keeps GetFileName from reusing this name for a
			// generated script.
			usedFileNames.Add(itemFilePath.ToLower());
			return parent.AddFileItem(itemFilePath);
		}
		#endregion
	}
}
