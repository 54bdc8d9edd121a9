/*
 * Converts ints, or strings holding ints, into SmartEnum instances. To throws ArgumentException
 * for an unknown value, while FromValueOrDefault returns null instead.
 */
using Ardalis.SmartEnum;

namespace Lorneren.DealerEval.Domain.Extensions;

public static class SmartEnumExtensions
{
	public static TSmartEnum To<TSmartEnum>(this int value) where TSmartEnum : SmartEnum<TSmartEnum>
	{
		if (!SmartEnum<TSmartEnum, int>.TryFromValue(value, out var result))
		{
			throw new ArgumentException($"{value} is not a valid value for {typeof(TSmartEnum).Name}");
		}

		return result;
	}

	public static TSmartEnum? FromValueOrDefault<TSmartEnum>(string? value) where TSmartEnum : SmartEnum<TSmartEnum>
	{
		// A null or non-numeric string such as "abc" fails int.TryParse, so it returns null
		// without any SmartEnum lookup.
		if (int.TryParse(value, out var parsedValue) &&
		    SmartEnum<TSmartEnum, int>.TryFromValue(parsedValue, out var result))
		{
			return result;
		}

		return null;
	}
}
