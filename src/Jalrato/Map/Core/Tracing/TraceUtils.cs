using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;

namespace Intuit.Jalrato.Map.Core.Tracing
{
		public class TraceUtils
		{
			/// <summary>
			/// This method is used to print the contents of the object.
			/// This can be used in cases where the exact error (while being stored in the error context) is
			/// important to be known. Because this method is in the common utilities, this can be used in 
			/// all of the components
			/// </summary>
			/// <param name="obj"></param>
			/// <returns></returns>
			public static string ToString(Object obj)
			{
			// Stays null for null input, and also when reflection throws, because the caught
			// exception leaves a partial builder without its closing brace.
			StringBuilder stringBuilder = null; 

			if (null != obj)
			{ 
				try 
				{ 
					stringBuilder = new StringBuilder("{");
					
					// The following is used to retrieve static values
					Type type = obj.GetType (); 
					FieldInfo[] typeFields = type.GetFields (BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic); 
					foreach (FieldInfo fieldInfo in typeFields) 
					{ 

						// Constants are skipped; other static fields are read with a null target.
						if (fieldInfo.IsLiteral == false)
						{ 
							// A length above 1 means something follows the opening brace, so a
							// separator is needed.
							if (stringBuilder.Length > 1) 
							{ 
								stringBuilder.Append (", "); 
							} 
						
							stringBuilder.AppendFormat("{0}={1}", fieldInfo.Name, fieldInfo.GetValue (null)); 
						} 
					}

				// The following is required to retrieve Instance variables. 
					FieldInfo[] instanceFields = type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic); 
					foreach (FieldInfo objInstanceField in instanceFields)
					{ 

						if (stringBuilder.Length > 1) 
						{ 
							stringBuilder.Append (", "); 
						}	
						
						// Only fields declared on the runtime type and inherited public or
						// protected ones are listed; private fields of base classes are not
						// included.
						stringBuilder.AppendFormat("{0}={1}", objInstanceField.Name, objInstanceField.GetValue (obj));
					} 
					
					stringBuilder.Append ("}"); 
				} 
				catch (Exception ex) 
				{ 
					Console.WriteLine ("Exception : {0}", ex.ToString ()); 
				} 
			} 
			
			if (stringBuilder == null) 
			{ 
				return null; 
			} 
			
			return stringBuilder.ToString (); 
		} 
		

		/// <summary>
		/// This method is used to print the contents of the object.
		/// This can be used in cases where the exact error (while being stored in the error context) is
		/// important to be known. Because this method is in the common utilities, this can be used in 
		/// all of the components
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		public static string ToString<L, T>(L list) where L : IList<T>
		{
			StringBuilder stringBuilder = null;
			if ( list != null)
			{
				stringBuilder = new StringBuilder("[");
				foreach(T item in list)
				{
					if ( stringBuilder.Length > 1)
					{
						stringBuilder.Append(", ");
					}
					// IndexOf returns the first match, so duplicate items all show the index of
					// their first occurrence; a null item throws on ToString.
					stringBuilder.Append(string.Format("{0}={1}", list.IndexOf(item), item.ToString()));
				}
				stringBuilder.Append("]");
			}

			if (stringBuilder == null) 
			{ 
				return null; 
			} 
			
			return stringBuilder.ToString (); 
		} 
		

		/// <summary>
		/// This method is used to print the contents of the object.
		/// This can be used in cases where the exact error (while being stored in the error context) is
		/// important to be known. Because this method is in the common utilities, this can be used in 
		/// all of the components
		/// </summary>
		/// <param name="list"></param>
		/// <returns></returns>
		public static string EnumerableToString<L, T>(L list) where L : IEnumerable<T>
		{
			StringBuilder stringBuilder = null;
			if ( list != null)
			{
				stringBuilder = new StringBuilder("[");
				foreach(T item in list)
				{
					if ( stringBuilder.Length > 1)
					{
						stringBuilder.Append(", ");
					}
					// A null item appends nothing.
					stringBuilder.Append(item);
				}
				stringBuilder.Append("]");
			}

			if (stringBuilder == null) 
			{ 
				return null; 
			} 
			
			return stringBuilder.ToString (); 
		} 
		

	}
}
