/*
 * xUnit tests for Program's directory listing, backup move and video routing. Each test gets a
 * fresh temporary folder from the constructor, and Dispose removes it afterwards. Program's output
 * is captured through a StreamWriter over memory and compared as text.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

// Program joins paths with a backslash: under Mono these tests need MONO_IOMAP=all.
public class ProgramTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own unique folder.
    /// </summary>
    readonly string root = Path.Combine(Path.GetTempPath(), "ProgramTests-" + Guid.NewGuid().ToString("N"));

    public ProgramTests()
    {
        Directory.CreateDirectory(root);
    }

    public void Dispose()
    {
        // BackUpFile's CreateDirectory leaves folders named E:\\视频文件, which Mono maps and cannot
        // delete: those stay behind.
        try
        {
            Directory.Delete(root, true);
        }
        catch (IOException)
        {
        }
    }

    /// <summary>
    /// Joins the lines and adds a trailing newline, so Lines("a", "") gives "a", newline, newline,
    /// matching a listing that ends in a blank line.
    /// </summary>
    static string Lines(params string[] lines)
    {
        return string.Join(Environment.NewLine, lines) + Environment.NewLine;
    }

    /// <summary>
    /// Disposing the writer flushes it before ToArray reads the bytes. The default StreamWriter
    /// writes UTF-8 without a byte order mark, so no stray leading character shows up in the
    /// decoded text.
    /// </summary>
    static string Write(Action<StreamWriter> write)
    {
        var stream = new MemoryStream();
        using (var sw = new StreamWriter(stream))
        {
            write(sw);
        }
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    [Fact]
    public void GetDirectoryListsFilesAndFoldersIndented()
    {
        File.WriteAllText(Path.Combine(root, "top.txt"), "");
        Directory.CreateDirectory(Path.Combine(root, "sub"));
        File.WriteAllText(Path.Combine(root, "sub", "inner.txt"), "");

        // Level 2 indents top items by four spaces, and each nested level adds four more.
        string listing = Write(sw => Program.getDirectory(sw, root, 2));

        Assert.Equal(Lines("    top.txt", "    文件夹：sub", "        inner.txt", ""), listing);
    }

    [Fact]
    public void BackUpFileCreatesTargetAndKeepsFileOfSameName()
    {
        string target = Path.Combine(root, "target");
        File.WriteAllText(Path.Combine(root, "a.mp4"), "first");

        Program.BackUpFile(root, target, "a.mp4");

        Assert.False(File.Exists(Path.Combine(root, "a.mp4")));
        Assert.Equal("first", File.ReadAllText(Path.Combine(target, "a.mp4")));

        File.WriteAllText(Path.Combine(root, "a.mp4"), "second");

        // The name already exists in the target, so the move fails and both copies must stay as
        // they were.
        Assert.Throws<IOException>(() => Program.BackUpFile(root, target, "a.mp4"));

        Assert.Equal("second", File.ReadAllText(Path.Combine(root, "a.mp4")));
        Assert.Equal("first", File.ReadAllText(Path.Combine(target, "a.mp4")));
    }

    [Fact]
    public void GetFileNameRoutesVideosByExtensionAndQq()
    {
        // Under Mono E:\\视频文件 resolves below the current folder; both targets must exist first.
        string videos = Path.Combine(root, "E:", "视频文件");
        string qqVideos = Path.Combine(root, "E:", "QQ视频文件");
        string folder = Path.Combine(root, "in");
        Directory.CreateDirectory(videos);
        Directory.CreateDirectory(qqVideos);
        Directory.CreateDirectory(folder);
        string[] names = { "a.MP4", "QQ.avi", "qqclip.mkv", "notes.txt" };
        foreach (string name in names)
        {
            File.WriteAllText(Path.Combine(folder, name), name);
        }

        string current = Directory.GetCurrentDirectory();
        string listing;
        try
        {
            // Relative E:\ targets resolve under root only while it is the current folder. The
            // finally block restores the old folder even if the call throws.
            Directory.SetCurrentDirectory(root);
            listing = Write(sw => Program.getFileName(sw, folder, 2));
        }
        finally
        {
            Directory.SetCurrentDirectory(current);
        }

        foreach (string name in names)
        {
            Assert.Contains("    " + name + Environment.NewLine, listing);
        }
        Assert.True(File.Exists(Path.Combine(videos, "a.MP4")));
        Assert.True(File.Exists(Path.Combine(videos, "QQ.avi")));
        Assert.True(File.Exists(Path.Combine(qqVideos, "qqclip.mkv")));
        // Only the file matching neither rule is left in the source folder.
        Assert.Equal(new[] { Path.Combine(folder, "notes.txt") }, Directory.GetFiles(folder));
    }
}
