using System.IO;
using LorveVan;
using Xunit;

/// <summary>
/// OpenTime.ini as an administrator writes it by hand: the rules that Session and the views rest on.
/// </summary>
public class IniFileTests
{
	[Fact]
	public void FindsSectionsAndKeysIgnoringCaseAndReplacesValueInPlace()
	{
		string path = Path.GetTempFileName();
		File.WriteAllLines(path, new[] {"[database]", " engine = Access ", "[Other]", "Dir=x"});
		IniFile ini = new IniFile(path);

		Assert.Equal("Access", ini.GetValue("Database", "Engine"));
		Assert.Null(ini.GetValue("Database", "Dir"));
		Assert.Null(ini.GetValue("Missing", "Engine"));
		Assert.Null(new IniFile(path + ".missing").GetValue("Database", "Engine"));
		// Writing replaces the matched line as Key=value in the caller's spelling, and adds a
		// missing key at the end of its section, before the next header.
		Assert.True(ini.WriteValue("Database", "Engine", ""));
		Assert.True(ini.WriteValue("Database", "Dir", "y"));
		Assert.Equal(new[] {"[database]", "Engine=", "Dir=y", "[Other]", "Dir=x"}, File.ReadAllLines(path));
		Assert.Equal("", ini.GetValue("DATABASE", "ENGINE"));
		File.Delete(path);
	}
}
