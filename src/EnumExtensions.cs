/*
 * Returns the single attribute of the requested type placed on an enum member, or null if there is
 * none.
 */
using System;
using System.Linq;

public static class EnumExtensions
{   public static TAttribute GetAttribute<TAttribute>(this Enum value) where TAttribute : Attribute
	{
		var type = value.GetType();
		
		var name = Enum.GetName(type, value);
		return type
			.GetField(name)
				.GetCustomAttributes(false)
				.OfType<TAttribute>()
				.SingleOrDefault();
	}
}
