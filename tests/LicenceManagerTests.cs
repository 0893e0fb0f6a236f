/*
 * Tests LicenceManager against a hand-written licMain4.dat beside its assembly, deleted before and
 * after each case. The file holds two 8-byte encoded dates, the process id, the ints 0 and 1, and
 * twelve bytes; the cases vary only the two dates.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SmartMediaPlayer.Utilities;
using Xunit;

namespace SmartMediaPlayer.Tests
{
	public class LicenceManagerTests : IDisposable
	{
		static readonly string LicenceFile = Path.Combine(Path.GetDirectoryName(typeof(LicenceManager).Assembly.Location), "licMain4.dat");

		public LicenceManagerTests()
		{
			File.Delete(LicenceFile);
		}

		public void Dispose()
		{
			File.Delete(LicenceFile);
		}

		// A program gets one instance per process; each case starts as a new process would.
		static LicenceManager GetNewInstance()
		{
			// Nulling the private static _instance makes GetInstance build a manager that reads
			// the file this case just wrote.
			typeof(LicenceManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			return LicenceManager.GetInstance(ProcessId.PanoramaViewer);
		}

		// A date as the licence file stores it: unix seconds at UTC+9, less 1000000.
		static long Stored(DateTime date)
		{
			// For example, 09:00 on 1 January 1970 becomes 0 - 1000000 = -1000000.
			return (long)(date.AddHours(-9) - new DateTime(1970, 1, 1)).TotalSeconds - 1000000;
		}

		static byte[] WriteLicence(int latestDays, int endDays)
		{
			using (var writer = new BinaryWriter(File.Open(LicenceFile, FileMode.Create)))
			{
				writer.Write(Stored(DateTime.Now.AddDays(latestDays)));
				writer.Write(Stored(DateTime.Now.AddDays(endDays)));
				writer.Write((int)ProcessId.PanoramaViewer);
				writer.Write(0);
				writer.Write(1);
				writer.Write(Enumerable.Range(0x10, 12).Select(b => (byte)b).ToArray());
			}
			return File.ReadAllBytes(LicenceFile);
		}

		[Fact]
		public void CheckLicenceRefusesAMissingFile()
		{
			var manager = GetNewInstance();
			Assert.False(manager.CheckLicence());
			Assert.False(manager.IsMacaddress());
			// With no file, the reported licence date is already in the past.
			Assert.True(manager.GetLicenseDate() < DateTime.Now);
		}

		[Theory]
		[InlineData(1, 30)] // the clock set back before the latest run
		[InlineData(-30, -1)] // the end date passed
		public void CheckLicenceRefusesAFileItsDatesRuleOut(int latestDays, int endDays)
		{
			WriteLicence(latestDays, endDays);
			var manager = GetNewInstance();
			Assert.False(manager.CheckLicence());
			Assert.True(manager.IsMacaddress());
		}

		[Fact]
		public void UpdateLatestDateRewritesAnOlderDateAndKeepsTheRest()
		{
			var before = WriteLicence(-30, -1);
			// The rewritten date must lie between the stored times taken before and after the
			// call, and every byte from offset 8 on must stay unchanged.
			var start = Stored(DateTime.Now);
			GetNewInstance().UpdateLatestDate();
			var after = File.ReadAllBytes(LicenceFile);
			Assert.InRange(BitConverter.ToInt64(after, 0), start, Stored(DateTime.Now));
			Assert.Equal(before.Skip(8), after.Skip(8));
		}

		[Fact]
		public void UpdateLatestDateLeavesALaterDateAndAMissingFileAlone()
		{
			var manager = GetNewInstance();
			manager.UpdateLatestDate();
			Assert.False(File.Exists(LicenceFile));

			// A latest date one day ahead is newer than now, so the file must stay byte for byte
			// the same.
			var before = WriteLicence(1, 30);
			manager.UpdateLatestDate();
			Assert.Equal(before, File.ReadAllBytes(LicenceFile));
		}
	}
}
