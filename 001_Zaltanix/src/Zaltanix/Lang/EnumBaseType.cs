using System;
using System.Reflection;
using UnityEngine;

namespace Zaltanix.Lang
{
	// Reads the values of the typed enums (classes whose values are public static fields, such as StatType):
	// Parse<TBase, TDerived>("ATK") gives the field named ATK of TDerived or of its base classes. A name that
	// matches nothing gives the type's NONE value, or null when it has none.
	public static class EnumBaseType
	{
		public static T Parse<T>(this string name) where T : class
		{
			return Parse<T, T>(name);
		}

		public static TBase Parse<TBase, TDerived>(this string name) where TBase : class where TDerived : TBase
		{
			TBase value = Find<TBase>(typeof(TDerived), name);
			if (value == null)
			{
				if (!string.IsNullOrEmpty(name))
				{
					Debug.LogWarning("#EnumBaseType# " + typeof(TDerived).Name + " has no value " + name);
				}
				value = Find<TBase>(typeof(TDerived), "NONE");
			}
			return value;
		}

		public static TBase[] Parse<TBase, TDerived>(this string[] names) where TBase : class where TDerived : TBase
		{
			if (names == null)
			{
				return new TBase[0];
			}

			TBase[] values = new TBase[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				values[i] = Parse<TBase, TDerived>(names[i]);
			}
			return values;
		}

		private static T Find<T>(Type type, string name) where T : class
		{
			if (string.IsNullOrEmpty(name))
			{
				return null;
			}

			name = name.Trim();
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy))
			{
				if (typeof(T).IsAssignableFrom(field.FieldType) && string.Equals(field.Name, name, StringComparison.OrdinalIgnoreCase))
				{
					return (T)field.GetValue(null);
				}
			}
			return null;
		}
	}
}
