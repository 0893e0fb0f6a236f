/*
 * Binds a double count of seconds to hh:mm:ss text, e.g. 3725 gives 01:02:05.
 */
using System;

namespace SmartMediaPlayer.Converters
{
	public class SecondsToTimeStringConverter : ValueConverter<double, string>
	{
		public SecondsToTimeStringConverter()
		{
			this.ConvertFunc = o => TimeSpan.FromSeconds(o).ToString(@"hh\:mm\:ss");
		}
	}
}
