/*
 * Stores downloaded data under Application.persistentDataPath and reports what is already there.
 * Notice images go to numbered .png files tracked in PlayerPrefs. A CSV pack is written to
 * CsvFiles/CsvFiles.zip, with its version in clientCsvPackVer.txt. GetCsvFilePackVer and
 * CheckUpdateFileMD5 read that folder back and create it when it is absent. ParseCsvUpdateData
 * needs the folder to exist already, because File.WriteAllBytes does not create directories.
 */
using UnityEngine;
using ChemiJson;
using System.IO;
using System.Security.Cryptography;
using System.Text;


public class UpdateManager
{
	static UpdateManager m_pInst = null;
	public string m_strLocalFileDir;

	public UpdateManager ()
	{
		this.m_strLocalFileDir = Application.persistentDataPath;
	}
	
	/// <summary>
	/// Creates the shared instance on first use; Destroy only drops the reference, so the next call
	/// builds a fresh one.
	/// </summary>
	public static UpdateManager GetInst()
	{
		if( m_pInst == null )
		{
			m_pInst = new UpdateManager();
		}
		return m_pInst;
	}

	public static void Destroy()
	{
		m_pInst = null;
	}

	public void ParseNoticeData(byte[] data, JsonObjectCollection notice)
	{
		// Writes only when isCaching is false. The CachedHash counter is bumped first, so each
		// saved image gets a new name: a counter at 3 becomes 4 and the file is 4.png, with its
		// path stored under Cached plus the notice key.
		if( !bool.Parse(notice["isCaching"].GetValue().ToString()) )
		{
			PlayerPrefs.SetInt("CachedHash",PlayerPrefs.GetInt("CachedHash",0)+1);
			PlayerPrefs.SetString("Cached"+notice["key"].GetValue().ToString(), this.m_strLocalFileDir+"/"+PlayerPrefs.GetInt("CachedHash",0)+".png");
			File.WriteAllBytes(this.m_strLocalFileDir+"/"+PlayerPrefs.GetInt("CachedHash",0)+".png", data);	
		}
	}

	public void ParseCsvUpdateData(byte[] data, JsonObjectCollection ver)
	{
		JsonTextParser par = new JsonTextParser();
		// Reparses the text form of ver and reads the version from the parsed result.
		JsonObjectCollection ref_ver = (JsonObjectCollection)par.Parse(ver.ToString());
		string file_path = Path.Combine(this.m_strLocalFileDir, "CsvFiles");
		File.WriteAllBytes(Path.Combine(file_path, "CsvFiles.zip"), data);
		byte[] packbyte = System.Text.Encoding.UTF8.GetBytes(ref_ver["clientCsvPackVer"].GetValue().ToString());
		using(var fs = new System.IO.StreamWriter(Path.Combine(file_path, "clientCsvPackVer.txt")))
		{
			fs.Write(ref_ver["clientCsvPackVer"].GetValue().ToString());
		}
	}

	public string GetCsvFilePackVer()
	{
		string file_path = Path.Combine(this.m_strLocalFileDir, "CsvFiles");
		bool ret = Directory.Exists(file_path);
		if( ret )
		{
			if(File.Exists(Path.Combine(file_path, "clientCsvPackVer.txt")) )
			{
				byte[] bytes;
				using(var fs = new System.IO.FileStream(Path.Combine(file_path, "clientCsvPackVer.txt"), System.IO.FileMode.Open))
				{
					bytes = new byte[(int)fs.Length];
					fs.Read(bytes, 0, bytes.Length);
				}
				// Returns the whole file decoded as UTF-8, so an empty file yields an empty
				// string.
				return System.Text.Encoding.UTF8.GetString(bytes);
			}
			return string.Empty;
		}
		else
		{
			Directory.CreateDirectory(file_path);
			return string.Empty;
		}
	}

	public string CheckUpdateFileMD5(string fileName)
	{
		string file_path = Path.Combine(this.m_strLocalFileDir, "CsvFiles");
		bool ret = Directory.Exists(file_path);
		if( ret )
		{
			bool ret2 = File.Exists(Path.Combine(file_path, fileName));
			if( ret2 )
			{
                using (MD5 md5 = MD5.Create())
			    {
				    using (FileStream stream = File.OpenRead(Path.Combine(file_path, fileName)))
				    {
					    byte[] hash = md5.ComputeHash(stream);
					    return SubUtil.BytesToString(hash).ToLower();
				    }
			    }
			}
			return string.Empty;
		}
		else
		{
			Directory.CreateDirectory(file_path);
			return string.Empty;
		}
	}
}
