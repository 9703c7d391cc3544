/*
 * Exercises the library as a calling program would. The tests cover the address file manager,
 * offset address mapping, language file loading and switching, enum listing helpers, string and
 * number extensions, and reflection lookups. The small types above and inside the test class serve
 * as the caller's address packet, offset rows, enum and handler types. Each test instance gets its
 * own temporary directory, which is deleted in Dispose. The language test changes the process-wide
 * current directory and LanguageHelper singleton, so it restores the directory in finally and
 * detaches its handler.
 */
using System.ComponentModel;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Converters;
using Garretor.App;
using Garretor.CIM.DFS.Reflection;
using Garretor.CIM.DFS.Ruler.File;
using Garretor.CIM.Extensions;
using Garretor.CIM.Languages;
using Garretor.CIM.Languages.Extensions;
using Garretor.CIM.Managers.Addresses;
using Garretor.CIM.Managers.HistoryManagers;
using Garretor.CIM.Managers.LinkSignals;
using Garretor.CIM.Managers.WorkLayouts;
using Garretor.CIM.Utils;
using Garretor.Comms;

namespace Garretor.CIM.Tests;

/// <summary>
/// 扮演调用本库的程序：CIM 地址包
/// </summary>
public class TestCimAddresses
{
    /// <summary>
    /// 0x1A is 26, so the defaults asserted below are Address 26 and BitLocation 3.
    /// </summary>
    public RegisterAddress Start { get; set; } = new RegisterAddress { Address = 0x1A, BitLocation = 3 };

    public int Count { get; set; } = 2;
}

public class EventAddress
{
    public string Area { get; set; }

    public RegisterAddress Address { get; set; }
}

public class OffsetRow
{
    public string AreaType { get; set; }

    public int StartRange { get; set; }

    public int EndRange { get; set; }

    public int Offset { get; set; }
}

public enum Shift
{
    [Description("白班")]
    Day = 1,
    Night = 2
}

public class AddressAndUtilityTests : IDisposable
{
    private readonly string _dir = TestProgram.NewTempDirectory();

    public void Dispose() => Directory.Delete(_dir, true);

    [Fact]
    public async Task Address_file_is_created_with_defaults_saved_with_a_backup_and_loaded_back()
    {
        var path = Path.Combine(_dir, "CimAddresses.json");
        // With this converter, Address is written as a 0x-prefixed four-digit hex string, as the
        // file text asserted below shows.
        var options = new JsonSerializerOptions { Converters = { new JsonRegisterAddressConverter() } };
        var manager = new AddressManager(path, options, typeof(TestCimAddresses));

        // Loading when no file exists writes the defaults to the path and returns an instance of
        // the type passed to the constructor.
        var loaded = Assert.IsType<TestCimAddresses>(manager.Load());
        Assert.Equal((26, 3, 2), (loaded.Start.Address, loaded.Start.BitLocation, loaded.Count));
        // The defaults are wrapped under a CimAddresses key, and Address 26 is written as
        // "0x001A".
        Assert.Equal("{\"CimAddresses\":{\"Start\":{\"Address\":\"0x001A\",\"BitLocation\":3},\"Count\":2}}", File.ReadAllText(path));
        // Creating the file for the first time makes no backup folder.
        Assert.False(Directory.Exists(Path.Combine(_dir, "CimAddressBak")));

        loaded.Start.Address = 0x2B;
        await manager.SaveAsync();
        // Saving after a change copies the previous file into CimAddressBak beside it, so the
        // backup still holds 0x001A.
        var backup = Assert.Single(Directory.GetFiles(Path.Combine(_dir, "CimAddressBak")));
        Assert.Contains("0x001A", File.ReadAllText(backup));

        // A fresh manager on the same path reads the saved value, proving the change reached disk.
        var again = (TestCimAddresses)await new AddressManager(path, options, typeof(TestCimAddresses)).LoadAsync();
        Assert.Equal(0x2B, again.Start.Address);
    }

    [Fact]
    public void Offset_address_maps_inside_a_range_and_is_empty_elsewhere()
    {
        // The rows are read as dynamic, so any object with AreaType, StartRange, EndRange and
        // Offset properties works.
        var table = new List<dynamic>
        {
            new OffsetRow { AreaType = "B", StartRange = 100, EndRange = 199, Offset = 512 },
            new OffsetRow { AreaType = "W", StartRange = 100, EndRange = 199, Offset = 4096 }
        };
        KeyValuePair<string, EventAddress> Event(string area, int address) =>
            new("Event", new EventAddress { Area = area, Address = new RegisterAddress { Address = address } });

        var manager = new OffsetManager(table);
        // The mapped value is address - StartRange + Offset: (105 - 100) + 512 = 517 = 0x0205.
        Assert.Equal("0x0205", manager.GetOffsetAddressValue(Event("B", 105), "X4"));
        // Here (199 - 100) + 4096 = 4195 = 0x1063, which shows EndRange is inclusive.
        Assert.Equal("0x1063", manager.GetOffsetAddressValue(Event("W", 199), "X4"));
        // 200 is outside 100–199, and an area with no row gives an empty string, not an exception.
        Assert.Equal(string.Empty, manager.GetOffsetAddressValue(Event("B", 200), "X4"));
        Assert.Equal(string.Empty, manager.GetOffsetAddressValue(Event("X", 105), "X4"));
        // A null table or a null row also yields an empty string.
        Assert.Equal(string.Empty, new OffsetManager(null).GetOffsetAddressValue(Event("B", 105), "X4"));
        Assert.Equal(string.Empty, new OffsetManager(new List<dynamic> { null }).GetOffsetAddressValue(Event("B", 105), "X4"));
    }

    [Fact]
    public void Language_files_are_loaded_from_the_working_directory_and_switched()
    {
        Directory.CreateDirectory(Path.Combine(_dir, "Languages"));
        // The CN entry has padded key and value; the lookup below gets "开始" for "Start", so both
        // are trimmed on load.
        File.WriteAllText(Path.Combine(_dir, "Languages", "CN.json"), "{\"Abbreviation\":\"CN\",\"Dictys\":{\" Start \":\" 开始 \"}}");
        File.WriteAllText(Path.Combine(_dir, "Languages", "EN.json"), "{\"Abbreviation\":\"EN\",\"Dictys\":{\"Start\":\"Start\"}}");
        var workingDirectory = Environment.CurrentDirectory;
        var changed = 0;
        EventHandler onChanged = (_, _) => changed++;
        LanguageHelper.Instance.LanguageChanged += onChanged;
        try
        {
            // UseLanguage reads the Languages folder from the current directory, so the test
            // switches into the temp directory and restores it even if loading throws.
            Environment.CurrentDirectory = _dir;
            new AppBuilder().UseLanguage(LangType.EN);
        }
        finally
        {
            Environment.CurrentDirectory = workingDirectory;
        }

        Assert.Equal(LangType.EN, LanguageHelper.Instance.CurrentLang);
        Assert.Equal("Start", LanguageHelper.Instance.CurrentDicty["Start"]);
        // A missing key returns an empty string rather than throwing.
        Assert.Equal(string.Empty, LanguageHelper.Instance.CurrentDicty["Stop"]);

        LanguageHelper.Instance.SetCurrentLanguage(LangType.CN);
        Assert.Equal("开始", LanguageHelper.Instance.CurrentDicty["Start"]);
        Assert.True(LanguageHelper.Instance.CurrentDicty.ExistLang);

        // TS has no file, so ExistLang is false and every lookup is empty.
        LanguageHelper.Instance.SetCurrentLanguage(LangType.TS);
        Assert.False(LanguageHelper.Instance.CurrentDicty.ExistLang);
        Assert.Equal(string.Empty, LanguageHelper.Instance.CurrentDicty["Start"]);
        LanguageHelper.Instance.LanguageChanged -= onChanged;
        // The handler counted two LanguageChanged raises across the three language settings; it is
        // removed first because the singleton outlives the test.
        Assert.Equal(2, changed);
    }

    [Fact]
    public void Enumeration_utils_list_names_descriptions_and_values()
    {
        Assert.Equal(new Dictionary<string, int> { ["Day"] = 1, ["Night"] = 2 }, EnumerationUtils.ToDictionary<Shift, int>());
        // Keys use the Description attribute where present ("白班"), else the member name (Night).
        Assert.Equal(new Dictionary<string, Shift> { ["白班"] = Shift.Day, ["Night"] = Shift.Night }, EnumerationUtils.ToDescriptionDictionary<Shift, Shift>());
        Assert.Equal(new[] { "Day", "Night" }, EnumerationUtils.ToList<Shift, int>().Select(s => s.Key));
        Assert.Equal(new[] { "1:Day", "2:Night" }, EnumerationUtils.ToNumList<Shift, int>().Select(s => s.Key));
        // Keys have the form "value:text", where the text is the description or the name.
        Assert.Equal(new[] { "1:白班", "2:Night" }, EnumerationUtils.ToNumDescriptionList<Shift, int>().Select(s => s.Key));
        Assert.Equal(new[] { 1, 2 }, EnumerationUtils.ToNumDescriptionList<Shift, int>().Select(s => s.Value));
    }

    [Fact]
    public void Extensions_format_messages_hex_numbers_and_flags()
    {
        var aggregate = new AggregateException(
            new InvalidOperationException("outer", new ArgumentException("inner")),
            new TimeoutException("late"));
        // Each inner exception is reduced to its innermost exception, written as its full type
        // name, CRLF, then the message; entries are joined by a blank line.
        Assert.Equal("System.ArgumentException\r\ninner\r\n\r\nSystem.TimeoutException\r\nlate", aggregate.InnerAggregateMessage());
        // A non-aggregate exception is formatted itself.
        Assert.Equal("System.Exception\r\nplain", new Exception("plain").InnerAggregateMessage());

        // Zero gives "0" without a prefix, the default is 0x plus four uppercase digits, and "x"
        // gives lowercase digits with no padding.
        Assert.Equal(("0", "0x00FF", "0xff"), (0.ToHexString(), 255.ToHexString(), 255.ToHexString("x")));
        // Strings are parsed as hex, so "1A" is 26; whitespace gives 0, and a non-hex digit
        // throws.
        Assert.Equal((26, 0), ("1A".ToInt32(), " ".ToInt32()));
        Assert.Throws<FormatException>(() => "G1".ToInt32());
        var culture = CultureInfo.CurrentCulture;
        // The invariant culture makes "1.5" parse with a dot on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            Assert.Equal((1.5f, 0f), ("1.5".ToFloat(), "".ToFloat()));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        // Both results equal the input OR 0x0200: 0x0001 becomes 0x0201, and 0x0200 stays as it
        // is.
        Assert.Equal(0x0201, BitUtilty.GetProcessingFlag(0x0001));
        Assert.Equal(0x0200, BitUtilty.GetProcessingFlag(0x0200));
    }

    [Fact]
    public void Assembly_utils_find_implementations_and_build_generic_methods()
    {
        TestProgram.PlayEntryAssembly();
        var handlers = AssemblyUtils.GetTypesImplementingOf(typeof(IFileExtensionDescripHandler<TestFileType>));
        Assert.Equal(new[] { typeof(TestFileTypeHandler) }, handlers);
        Assert.IsType<TestFileTypeHandler>(AssemblyUtils.CreateInstanceImplementingOf(typeof(IFileExtensionDescripHandler<TestFileType>)));
        // With no implementation, creation returns null instead of throwing.
        Assert.Null(AssemblyUtils.CreateInstanceImplementingOf(typeof(IFileExtensionDescripHandler<UnhandledFileType>)));
        // 抽象基类实现接口时，创建的是其具体派生类
        Assert.Equal(new[] { typeof(MarkFileTypeHandlerBase), typeof(MarkFileTypeHandler) }, AssemblyUtils.GetTypesImplementingOf(typeof(IFileExtensionDescripHandler<MarkFileType>)));
        Assert.IsType<MarkFileTypeHandler>(AssemblyUtils.CreateInstanceImplementingOf(typeof(IFileExtensionDescripHandler<MarkFileType>)));

        var library = typeof(AssemblyUtils).Assembly;
        // Open generic definitions are matched, both as a base class and as an interface.
        Assert.Contains(typeof(WorkLayoutsManager<>), AssemblyUtils.GetTypesImplementingOf(library, typeof(HistoryManagerBase<>)));
        Assert.Contains(typeof(WorkLayoutsManager<>), AssemblyUtils.GetTypesImplementingOf(new[] { library }, typeof(IHistoryManager<>)));
        // An assembly can also be given by its file path.
        Assert.Contains(typeof(TestAccessor), AssemblyUtils.GetTypesImplementingOf<Garretor.Dispensers.IDispenserAccessorBase<TestJob>>(typeof(TestAccessor).Assembly.Location));
        Assert.Equal(handlers, AssemblyUtils.GetTypesImplementingOf(typeof(TestAccessor).Assembly.Location, typeof(IFileExtensionDescripHandler<TestFileType>)));
        Assert.Contains(typeof(Repositories.Repository), AssemblyUtils.GetTypesImplementingOf<Repositories.IRepository>());
        // Indirect subclasses are found too, base-first, and Machine itself is not listed.
        Assert.Equal(new[] { typeof(Press), typeof(FastPress) }, AssemblyUtils.GetTypesImplementingOf(typeof(Machine)));

        // This builds the closed method ToDictionary<Shift, int>; it is static and has no
        // parameters, hence Invoke(null, null).
        var method = AssemblyUtils.MakeGenericMethod(typeof(EnumerationUtils), nameof(EnumerationUtils.ToDictionary), typeof(Shift), typeof(int));
        Assert.Equal(2, ((IDictionary<string, int>)method.Invoke(null, null))["Night"]);

        Assert.True(AssemblyUtils.CheckGenericArgumentsIsEqual(new[] { typeof(TestJob) }, typeof(TestJob)));
        Assert.False(AssemblyUtils.CheckGenericArgumentsIsEqual(new[] { typeof(TestJob) }, typeof(string)));
        // The type list must match the array in count as well as in order.
        Assert.False(AssemblyUtils.CheckGenericArgumentsIsEqual(new[] { typeof(TestJob) }, typeof(TestJob), typeof(TestJob)));
        Assert.True(AssemblyUtils.CheckGenericArgumentsIsEqual(new[] { typeof(Machine) }, typeof(Machine)));
    }

    // 三级派生：Machine ← Press ← FastPress
    public class Machine { }
    public class Press : Machine { }
    public class FastPress : Press { }

    // 另一文件类型的描述器：抽象基类实现接口
    public enum MarkFileType
    {
        Mark
    }

    public abstract class MarkFileTypeHandlerBase : IFileExtensionDescripHandler<MarkFileType>
    {
        public abstract IFileExtensionDescrip<MarkFileType> Find(MarkFileType fileExtension);
    }

    public class MarkFileTypeHandler : MarkFileTypeHandlerBase
    {
        public override IFileExtensionDescrip<MarkFileType> Find(MarkFileType fileExtension) =>
            new FileExtensionDescrip<MarkFileType>(fileExtension, "_OK");
    }
}
