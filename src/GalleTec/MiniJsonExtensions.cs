/*
 * Wraps MiniJSON in extension methods: Hashtables and string dictionaries encode to JSON text, and
 * strings decode to an ArrayList or Hashtable.
 */
using System.Collections;
using System.Collections.Generic;
using GalleTec;
namespace GalleTec
{
    public static class MiniJsonExtensions
    {
		public static string toJson( this Hashtable obj )
		{
			return MiniJSON.jsonEncode( obj );
		}
		
		
		public static string toJson( this Dictionary<string,string> obj )
		{
			return MiniJSON.jsonEncode( obj );
		}
		
		
		public static ArrayList arrayListFromJson( this string json )
		{
			// The as cast returns null when the decoded value is not an ArrayList, so callers must
			// check for null.
			return MiniJSON.jsonDecode( json ) as ArrayList;
		}
		
		
		public static Hashtable hashtableFromJson( this string json )
		{
			return MiniJSON.jsonDecode( json ) as Hashtable;
		} 
    }
}
