using System.Collections;

namespace JallaRel.DbTools.DbObjects
{
	/// <summary>
	/// An object whose children are loaded from the server on demand.
	/// </summary>
	public interface IContainerObject
	{
		void CreateChildren(IList list, IDbCommandWrapper command, bool force, SchemaType schemaType,
			IAsyncOperation asyncOperation);
		void ClearChildren();
	}
}
