/*
 * Checks converters only through IValueConverter: the seconds converter in both directions, and
 * ValueConverter<int, string>.Create with and without functions.
 */
using System.Windows.Data;
using SmartMediaPlayer.Converters;
using Xunit;

namespace SmartMediaPlayer.Tests
{
	public class ConverterTests
	{
		[Fact]
		public void SecondsToTimeStringShowsHoursMinutesSeconds()
		{
			IValueConverter converter = new SecondsToTimeStringConverter();
			// 3725 s splits as 3600 + 120 + 5, so one hour, two minutes and five seconds.
			Assert.Equal("01:02:05", converter.Convert(3725.0, typeof(string), null, null));
			Assert.Equal(0.0, converter.ConvertBack("01:02:05", typeof(double), null, null));
		}

		[Fact]
		public void CreateConvertsThroughItsFunctionsOrGivesDefaults()
		{
			IValueConverter converter = ValueConverter<int, string>.Create(i => i.ToString(), int.Parse);
			Assert.Equal("42", converter.Convert(42, typeof(string), null, null));
			Assert.Equal(42, converter.ConvertBack("42", typeof(int), null, null));

			// With no functions given, Convert yields null and ConvertBack yields the int default,
			// 0.
			IValueConverter empty = ValueConverter<int, string>.Create();
			Assert.Null(empty.Convert(42, typeof(string), null, null));
			Assert.Equal(0, empty.ConvertBack("42", typeof(int), null, null));
		}
	}
}
