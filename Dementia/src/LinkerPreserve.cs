/*
 * Carries a local Preserve attribute and, in a static constructor that throws if ever run,
 * references SQLitePersistentBlobCache by type.
 */
using System;
using Akavache;

using Akavache.Sqlite3;

namespace Dementia
{
	[Preserve]
	public static class LinkerPreserve
	{

		static LinkerPreserve(){
			throw new Exception(typeof(SQLitePersistentBlobCache).FullName);
		}

	}

	public class PreserveAttribute : Attribute
	{
		public PreserveAttribute ()
		{
		}
	}

}
