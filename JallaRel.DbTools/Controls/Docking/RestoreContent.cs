using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace JallaRel.DbTools.Controls.Docking
{
	/// <summary>
	/// The base of the restore states that belong to a content.
	/// </summary>
	public class RestoreContent : State
	{
	}
}
