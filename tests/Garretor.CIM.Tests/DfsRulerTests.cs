/*
 * Exercises the DFS naming and file builders. A directory builder turns level rules into a
 * relative path ending in the platform separator. A file builder turns section rules plus a file
 * type's extension into a file name, and the two combine under the local store directory. Data,
 * dummy and image builders then write, create or copy files at that path, and content rules turn
 * key-value pairs and tables into separated lines. Extensions come from handlers found after
 * TestProgram.PlayEntryAssembly; a type without one makes the path throw.
 */
using System.Text;
using Garretor.CIM.DFS.Ruler;
using Garretor.CIM.DFS.Ruler.Content;
using Garretor.CIM.DFS.Ruler.Directory;
using Garretor.CIM.DFS.Ruler.File;
using Garretor.CIM.DFS.Ruler.File.Implements;

namespace Garretor.CIM.Tests;

/// <summary>
/// Used by the last test to show that a file type without a handler makes CreateLocalPath throw
/// NotImplementedException.
/// </summary>
public enum UnhandledFileType
{
    Data
}

public class DfsRulerTests : IDisposable
{
    private readonly string _dir = TestProgram.NewTempDirectory();
    private readonly FilePersistOptions _options;

    public DfsRulerTests()
    {
        // Runs before any builder resolves a file-type extension.
        TestProgram.PlayEntryAssembly();
        _options = new FilePersistOptions { LocalStoreDirectory = _dir };
    }

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// Level arguments are concatenated, then formatted. "line" and 1 give "line1", which
    /// Capitalize turns into "LINE1"; "EQP" under Lowercase gives "eqp". The text is "LINE1/eqp/"
    /// where the separator is a slash.
    /// </summary>
    private INamingRulerResultExpression DirectoryExpression()
    {
        return new DirectoryNamingRuleBuilder(_options)
            .AddLevelRule(new LevelNamingRule(new object[] { "line", 1 }) { FormatMode = FormatMode.Capitalize })
            .AddLevelRule(new LevelNamingRule(new object[] { "EQP" }) { FormatMode = FormatMode.Lowercase })
            .BuildExpression();
    }

    /// <summary>
    /// Both areas split on commas; the data area writes "NA" for an empty or blank value, as the
    /// data-file test shows for " " and "".
    /// </summary>
    private static ContentFormatOptions Format(bool checkNaming = false) => new ContentFormatOptions
    {
        HeadArea = new HeadAreaContentFormatOptions { Separate = ",", CheckNaming = checkNaming },
        DataArea = new DataAreaContentFormatOptions { Separate = ",", ReplaceStringsForEmpty = "NA" }
    };

    [Fact]
    public void Naming_joins_levels_and_sections_and_applies_format_modes()
    {
        var directory = DirectoryExpression();
        var separator = Path.DirectorySeparatorChar;
        Assert.Equal($"LINE1{separator}eqp{separator}", directory.ToString());
        // A FormatMode on the builder applies to levels that set none, so "a" and "b" become "A"
        // and "B".
        Assert.Equal($"A{separator}B{separator}", new DirectoryNamingRuleBuilder(_options) { FormatMode = FormatMode.Capitalize }
            .AddLevelRule(new LevelNamingRule(new object[] { "a" }))
            .AddLevelRule(new LevelNamingRule(new object[] { "b" }))
            .BuildExpression().ToString());

        var builder = new DataFileBuilder<TestFileType>(directory, TestFileType.Data, new List<string>(), _dir, _options.Encoding)
        {
            FormatMode = FormatMode.Lowercase
        };
        // Arguments within a section are concatenated and sections are joined with "_". "P"+"001"
        // and "Result" give "P001_Result", which the builder lowercases to "p001_result" before
        // adding ".csv" from the Data handler.
        builder.AddSectionRule(new SectionNamingRule(new object[] { "P", "001" }))
            .AddSectionRule(new SectionNamingRule(new object[] { "Result" }));

        Assert.Equal("p001_result.csv", builder.BuildExpression().ToString());
        Assert.Equal(".csv", builder.FileExtensionDescrip.Suffix);
        // CreateLocalPath puts the file name under the store directory plus the directory
        // expression's levels.
        Assert.Equal(Path.Combine(_dir, "LINE1", "eqp", "p001_result.csv"), builder.CreateLocalPath());
    }

    [Fact]
    public void Rules_without_arguments_name_nothing_and_a_directory_without_levels_is_the_store_directory()
    {
        // A rule built without arguments names nothing.
        Assert.Equal(string.Empty, new LevelNamingRule().Naming());
        Assert.Equal(string.Empty, new SectionNamingRule().Naming());

        // With no levels the directory expression adds nothing, so the file sits directly in the
        // store directory.
        var builder = new DataFileBuilder<TestFileType>(new DirectoryNamingRuleBuilder(_options).BuildExpression(), TestFileType.Data,
            new List<string>(), _dir, _options.Encoding);
        builder.AddSectionRule(new SectionNamingRule(new object[] { "P001" }));
        Assert.Equal(Path.Combine(_dir, "P001.csv"), builder.CreateLocalPath());
    }

    [Fact]
    public void Data_file_writes_lines_and_content_rule_expressions()
    {
        // A pair rule writes its keys as one header line and its values as the next line.
        var pair = new ContentPairRule(Format());
        pair.AddFields(new List<KeyValuePair<string, string>> { new("PanelId", "P001"), new("Result", " ") });
        // HeaderFormatMode affects only the header row, so "x,y" becomes "X,Y" while data rows
        // stay as given.
        var table = new ContentTableRule(Format()) { HeaderFormatMode = FormatMode.Capitalize };
        table.GetHeaderRow().AddRange(new[] { "x", "y" });
        table.NewDataRow().AddRange(new[] { "1", "" });
        table.NewDataRow().AddRange(new[] { "3", "4" });

        var builder = new DataFileBuilder<TestFileType>(DirectoryExpression(), TestFileType.Data,
            new List<IContentExpression> { pair.Build(), table.Build() }, _dir, _options.Encoding);
        builder.AddSectionRule(new SectionNamingRule(new object[] { "P001" }));
        builder.Save();

        // Expressions are written in list order; the pair's blank " " and the table's empty ""
        // both become "NA".
        Assert.Equal(new[] { "PanelId,Result", "P001,NA", "X,Y", "1,NA", "3,4" }, File.ReadAllLines(builder.LocalFilePath));

        // A builder given plain strings writes each string as its own line.
        var lines = new DataFileBuilder<TestFileType>(DirectoryExpression(), TestFileType.Data,
            new List<string> { "first", "second" }, _dir, _options.Encoding);
        lines.AddSectionRule(new SectionNamingRule(new object[] { "P002" }));
        lines.Save();
        Assert.Equal(new[] { "first", "second" }, File.ReadAllLines(lines.LocalFilePath));
    }

    [Fact]
    public void Field_name_outside_naming_pattern_is_refused_when_checked_and_default_areas_do_not_check()
    {
        // With CheckNaming on, the space in "Panel Id" fails the naming check; the refusal comes
        // at Build, not at AddField.
        var pair = new ContentPairRule(Format(checkNaming: true));
        pair.AddField(new("Panel Id", "P001"));
        Assert.Throws<InvalidOperationException>(() => pair.Build());

        // 默认内容规则：不检查命名，分隔符 "^"，空白值替换为 "***"
        var unchecked_ = new ContentPairRule(new ContentFormatOptions());
        unchecked_.AddFields(new List<KeyValuePair<string, string>> { new("Panel Id", "P001"), new("Result", "") });
        // Build text joins the header and value lines with Environment.NewLine and ends without a
        // trailing newline.
        Assert.Equal("Panel Id^Result" + Environment.NewLine + "P001^***", unchecked_.Build().ToString());
    }

    [Fact]
    public void Saving_shorter_content_over_a_file_leaves_only_the_new_content()
    {
        // Every call uses the same directory and section, so both saves write the same path.
        string Save(string content)
        {
            var builder = new DataFileBuilder<TestFileType>(DirectoryExpression(), TestFileType.Data,
                new List<string> { content }, _dir, _options.Encoding);
            builder.AddSectionRule(new SectionNamingRule(new object[] { "P001" }));
            builder.Save();
            return builder.LocalFilePath;
        }

        Save("a much longer first content");
        var path = Save("short");
        // The file holds only "short" and a newline. The save replaces the old content rather than
        // writing over its start, which would have left the tail of the longer text.
        Assert.Equal("short" + Environment.NewLine, File.ReadAllText(path));
    }

    [Fact]
    public void Dummy_file_is_empty_and_named_with_prefix_suffixes_then_main_suffix()
    {
        // The dummy file is written empty. Its name is the sections, then each prefix type's
        // extension in list order, then the Dummy type's own extension. With Mark then Data this
        // gives "P001_A" + "_OK" + ".csv" + ".dmy".
        var builder = new DummyFileBuilder<TestFileType>(DirectoryExpression(), TestFileType.Dummy, _dir, _options.Encoding)
        {
            PrefixFileExtensions = new List<TestFileType> { TestFileType.Mark, TestFileType.Data }
        };
        builder.AddSectionRule(new SectionNamingRule(new object[] { "P001" }))
            .AddSectionRule(new SectionNamingRule(new object[] { "A" }));
        builder.Save();

        Assert.Equal(Path.Combine(_dir, "LINE1", "eqp", "P001_A_OK.csv.dmy"), builder.LocalFilePath);
        Assert.Equal(string.Empty, File.ReadAllText(builder.LocalFilePath));
    }

    [Fact]
    public void Image_file_is_copied_to_the_computed_path()
    {
        var source = Path.Combine(_dir, "camera.bin");
        File.WriteAllBytes(source, new byte[] { 1, 2, 3 });
        // The source bytes are copied unchanged; the name takes the Image type's ".png" extension,
        // whatever the source file is called.
        var builder = new ImageFileBuilder<TestFileType>(DirectoryExpression(), TestFileType.Image, source, _dir);
        builder.AddSectionRule(new SectionNamingRule(new object[] { "P001" }));
        builder.Save();

        Assert.Equal(Path.Combine(_dir, "LINE1", "eqp", "P001.png"), builder.LocalFilePath);
        Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(builder.LocalFilePath));
    }

    [Fact]
    public void Encoding_defaults_to_utf8_and_an_unknown_name_falls_back_to_it()
    {
        // The default is the very UTF8 instance, hence Assert.Same rather than Equal.
        Assert.Same(Encoding.UTF8, new FilePersistOptions().Encoding);
        Assert.Same(Encoding.UTF8, new Garretor.Comms.DFS.DfsDataTransferOptions().Encoding);
        // An unknown name does not throw: Encoding falls back to UTF-8 and EncodingName is reset
        // to "UTF-8".
        var options = new FilePersistOptions { EncodingName = "no-such-encoding" };
        Assert.Same(Encoding.UTF8, options.Encoding);
        Assert.Equal("UTF-8", options.EncodingName);
        // A known name resolves to its own encoding, compared here by web name.
        Assert.Equal(Encoding.Latin1.WebName, new FilePersistOptions { EncodingName = "iso-8859-1" }.Encoding.WebName);
    }

    [Fact]
    public void Without_a_handler_in_the_entry_assembly_the_expression_throws()
    {
        var builder = new DataFileBuilder<UnhandledFileType>(DirectoryExpression(), UnhandledFileType.Data,
            new List<string>(), _dir, _options.Encoding);
        builder.AddSectionRule(new SectionNamingRule(new object[] { "P001" }));
        // The failure surfaces when the path is built, not when the builder is constructed or its
        // sections are added.
        Assert.Throws<NotImplementedException>(() => builder.CreateLocalPath());
    }
}
