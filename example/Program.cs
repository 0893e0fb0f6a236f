using System;
using System.Globalization;
using System.Linq;
using SmartMediaPlayer.Converters;
using SmartMediaPlayer.Utilities;

namespace SmartMediaPlayer.Example
{
	// Does the host program's part: checks a product's licence, records this run, and shows each time given in seconds.
	static class Program
	{
		static void Main(string[] args)
		{
			var licence = LicenceManager.GetInstance((ProcessId)Enum.Parse(typeof(ProcessId), args[0]));
			Console.WriteLine("licence accepted: {0}", licence.CheckLicence());
			if (licence.CheckLicence())
			{
				Console.WriteLine("licensed until: {0}, MAC addresses: {1}", licence.GetLicenseDate(), licence.IsMacaddress());
			}
			licence.UpdateLatestDate();

			var converter = new SecondsToTimeStringConverter();
			foreach (var seconds in args.Skip(1))
			{
				Console.WriteLine("{0} s = {1}", seconds, converter.Convert(double.Parse(seconds, CultureInfo.InvariantCulture), typeof(string), null, CultureInfo.InvariantCulture));
			}
		}
	}
}
