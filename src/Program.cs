/*
 * Walks the whole drive holding the current directory, appending an indented tree of folder and
 * file names to files.txt, and moves video files found on the way into one of two backup folders.
 * Main opens the shared writer and starts the walk at the drive root. getDirectory lists a
 * folder's files through getFileName before recursing into its subfolders, and getFileName hands
 * video files to BackUpFile. Errors on one file or subfolder are printed and the walk goes on.
 */
using System;
using System.IO;
using System.Linq;

public class Program
{
    static void Main(string[] args)
    {
        string path = Directory.GetCurrentDirectory();

        //获得盘符，如：@"E:\\";
        string pan = path.Substring(0, 3);
        StreamWriter sw = null;
        try
        {
            // FileMode.Append keeps the output of earlier runs and adds this run after it.
            sw = new StreamWriter(new FileStream("files.txt", FileMode.Append));
            sw.WriteLine("根目录：" + pan);
            getDirectory(sw, pan, 2);
        }
        catch (IOException e)
        {
            Console.WriteLine(e.Message);
            Console.ReadLine();
        }
        finally
        {
            // The finish message is only printed when the writer was opened.
            if (sw != null)
            {
                sw.Close();
                Console.WriteLine("完成");
            }
        }
    }

    /// <summary>
    /// 输出制定文件夹下文件名 
    /// </summary>
    /// <param name="sw"></param>
    /// <param name="path"></param>
    /// <param name="indent"></param>
    public static void getFileName(StreamWriter sw, string path, int indent)
    {
        DirectoryInfo theFolder = new DirectoryInfo(path);

        // These checks only stop this folder's files from being listed or moved; getDirectory
        // still writes and descends into its subfolders.
        if (path.Contains(@"E:\$RECYCLE.BIN"))
            return;
        
        // The list includes both backup destinations, so files already moved there are not moved
        // again when the walk reaches them.
        if (path.Contains(@"E:\宝宝成长记录") || path.Contains(@"E:\视频文件") || path.Contains(@"E:\CRM操作指导") || path.Contains(@"E:\CRM运维培训视频") || path.Contains(@"E:\Debug") || path.Contains(@"E:\FineReport_8.0") || path.Contains(@"E:\帆软教程") || path.Contains(@"E:\示例公司TFS") || path.Contains(@"E:\QQ视频文件"))
            return;

        foreach (FileInfo nextFile in theFolder.GetFiles())
        {
            try
            {
                // Each indent unit writes two spaces, so the root's files (indent 2) get 4 spaces
                // and a first-level folder's files (indent 4) get 8.
                for (int i = 0; i < indent; i++)
                {
                    sw.Write("  ");
                }
                sw.WriteLine(nextFile.Name);

                string extensionName =  nextFile.Extension.ToLower();
                string[] VideoArray = new string[]{".mp4",".rmvb",".mkv",".mpeg4",".avi",".mov",".wmv"};
                bool isContains = VideoArray.Contains(extensionName);
                string BackPath = @"E:\\视频文件";
                string QQBackPath = @"E:\\QQ视频文件";

                // The "qq" test is case-sensitive, so a name containing "QQ" goes to the first
                // folder.
                if (isContains && !nextFile.Name.Contains("qq"))
                {
                    BackUpFile(path, BackPath, nextFile.Name);
                }
                else if(isContains && nextFile.Name.Contains("qq"))
                {
                     BackUpFile(path,QQBackPath, nextFile.Name);
                }
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
        }
    }

    /// <summary>
    /// 遍历指定文件夹
    /// </summary>
    /// <param name="sw"></param>
    /// <param name="path"></param>
    /// <param name="indent"></param>
    public static void getDirectory(StreamWriter sw, string path, int indent)
    {
        // Files are written before subfolders, so each folder's own files come ahead of its
        // subfolder blocks.
        getFileName(sw, path, indent);
        DirectoryInfo theFolder = new DirectoryInfo(path);
        foreach (DirectoryInfo nextFolder in theFolder.GetDirectories())
        {
            // Catching per subfolder lets one unreadable folder fail without stopping its
            // siblings.
            try
            {
                for (int i = 0; i < indent; i++)
                {
                    sw.Write("  ");
                }
                sw.WriteLine("文件夹：" + nextFolder.Name);
                getDirectory(sw, nextFolder.FullName, indent + 2);
                sw.WriteLine();
            }
            catch (Exception ee)
            {
                Console.WriteLine(ee.Message);
            }
        }

    }

    /// <summary>
    /// 转移文件
    /// </summary>
    /// <param name="UploadPath"></param>
    /// <param name="BackUpPath"></param>
    /// <param name="fileName"></param>
    public static void BackUpFile(string UploadPath, string BackUpPath, string fileName)
    {
        string sourceAppPath = UploadPath + "\\" + fileName;
        string destAppPath = BackUpPath + "\\" + fileName;

        if (!Directory.Exists(BackUpPath))
        {
            Directory.CreateDirectory(BackUpPath);
        }

    
        bool overWrite = false;
        // A file of the same name already in the target is kept: the copy throws, so the delete
        // does not run and the source stays too.
        File.Copy(sourceAppPath, destAppPath, overWrite);
        // The source is deleted only after a successful copy, so together the two calls act as a
        // move.
        File.Delete(sourceAppPath);
    }
}
