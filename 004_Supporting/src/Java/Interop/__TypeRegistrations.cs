/*
 * Registers an empty package list with the type manager and offers a helper that turns a Java type
 * name into a .NET type through a mapping table.
 */
#pragma warning disable 1591

namespace Java.Interop {

	internal class __TypeRegistrations {
	
		public static void RegisterPackages ()
		{
			global::Java.Interop.TypeManager.RegisterPackages (new string [0], new global::System.Converter<string, global::System.Type> [0]);
		}

		static global::System.Type Lookup (string[] mappings, string javaType)
		{
			string type = global::Java.Interop.TypeManager.LookupTypeMapping (mappings, javaType);
			// A missing mapping yields null instead of calling Type.GetType.
			return type != null ? global::System.Type.GetType (type) : null;
		}
	}
}
#pragma warning restore 1591
