/*
 * Keeps one static StreamWriter on dmp.txt in the desktop folder. Every write first calls Init,
 * which opens the file lazily, and then flushes so the text reaches disk at once. Close releases
 * the writer and nulls it, so a later write opens a new writer on the same file.
 */
using System;
using System.IO;
using UnityEngine;


public class LocalFileWriter {

    public static StreamWriter sw;
    
    public static String DIR = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);

    public static void Init()
    {
        if (sw == null)
        {
            sw = new StreamWriter(System.IO.Path.Combine(DIR, "dmp.txt"));
        }
    }


	public static void Write(String str, params object[] args)
	{
		// The arguments fill the {0}-style slots in str, so Write("hp={0}", 5) writes "hp=5".
		Write(String.Format(str, args));
	}

    public static void Write(String str)
    {
        Init();
        sw.Write(str);
        sw.Flush();
    }

    public static void WriteLine(String str)
    {
        Init();
        sw.WriteLine(str);
        sw.Flush();
    }
    
    public static void Close()
    {
        if(sw != null)
        {
            sw.Close();
            sw = null;
        }
    }
}
