/*
 * Adapts typed delegates to WPF's IValueConverter so bindings can use lambdas; subclasses set the
 * protected delegates in their constructor, or Create builds one from given functions.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SmartMediaPlayer.Converters
{
	public class ValueConverter<TFrom, TTo> : IValueConverter
	{
		public static ValueConverter<TFrom, TTo> Create(Func<TFrom, TTo> convert = null, Func<TTo, TFrom> convertBack = null)
		{
			return new ValueConverter<TFrom, TTo>
			{
				ConvertFunc = convert, ConvertBackFunc = convertBack
			};
		}

		#region IValueConverter Members

		/// <summary>
		/// Casts the boxed value to TFrom, so a value of another type throws; with no delegate set
		/// it returns default(TTo).
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (this.ConvertFunc == null) ? default(TTo) : this.ConvertFunc((TFrom)value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return (this.ConvertBackFunc == null) ? default(TFrom) : this.ConvertBackFunc((TTo)value);
		}

		#endregion

		protected Func<TFrom, TTo> ConvertFunc { get; set; }

		protected Func<TTo, TFrom> ConvertBackFunc { get; set; }
	}
}
