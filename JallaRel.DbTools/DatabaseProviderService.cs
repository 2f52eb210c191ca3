using System;
using System.Collections;

using JallaRel.DbTools.Utils;

namespace JallaRel.DbTools
{
	public class DatabaseProviderService : CollectionBase, IDatabaseProviderService
	{
		public DatabaseProviderService()
		{
		}

		public int Add(IDatabaseProvider provider)
		{
			return List.Add(provider);
		}

		public IDatabaseProvider this[int index]
		{
			get { return (IDatabaseProvider)List[index]; }
		}

		/// <summary>
		/// An unknown id throws, because callers go on to create objects of that provider.
		/// </summary>
		public IDatabaseProvider this[Guid providerId]
		{
			get
			{
				foreach (IDatabaseProvider provider in List)
					if (provider.Guid == providerId)
						return provider;
				throw new DbToolsException(String.Format(ContentRes.DatabaseProvider_LoadFailed, providerId));
			}
		}
	}
}
