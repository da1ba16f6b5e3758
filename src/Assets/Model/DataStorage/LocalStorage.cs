/*
 * Reads, writes and deletes files under a storage root that Awake sets, and can pass the bytes
 * through the game's AES crypto service. Asynchronous reads are Reader objects that this component
 * steps once per Update, with at most kReadMax active and the rest waiting in a FIFO queue.
 * Asynchronous writes and resource deletion run as Unity coroutines that yield between chunks. The
 * Immediate variants do the same work synchronously. Awake must have run before any path is built,
 * because kStoragePath is empty until then.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;

public class LocalStorage : MonoBehaviour
{
	/// <summary>
	/// Cap on readers stepped in the same frame; Read queues any reader beyond it.
	/// </summary>
	const int kReadMax = 5;
	/// <summary>
	/// Chunked file read driven by outside MoveNext calls rather than StartCoroutine, so the owner
	/// decides when each step runs. The callback gets the bytes, or null when opening or reading
	/// fails, and it is skipped once stop is set.
	/// </summary>
	public class Reader
	{
		private string path_;
		public bool stop { get; set; }
		private Action<byte[]> callback_;
		private bool encrypto_ = true;
		private IEnumerator enumerator_;

		public Reader(string path, bool encrypto, Action<byte[]> callback)
		{
			stop = false;
			path_ = path;
			encrypto_ = encrypto;
			callback_ = callback;
			enumerator_ = Read();
		}

		public bool MoveNext()
		{
			return enumerator_.MoveNext();
		}

		/// <summary>
		/// Each MoveNext reads at most one 1,024,000-byte chunk. Example: a 1,500,000-byte file
		/// gives a full chunk, then 476,000 bytes, then a zero-length read; the step after that
		/// closes the file, decrypts and calls back, and the next step reports completion.
		/// </summary>
		IEnumerator Read()
		{
			List<byte> buffer = new List<byte>();
			FileStream fs = null;
			try
			{
				fs = new FileStream(path_, FileMode.Open, FileAccess.Read);
			}
			catch(Exception e)
			{
				Debug.LogError(e.Message);
				if(fs != null)
				{
					fs.Close();
					fs.Dispose();
				}
				// Opening failed, so null is reported and nothing is read.
				callback_(null);
				yield break;
			}
			
			int length = 0;
			byte[] temp_buffer = new byte[1024000];
			do
			{
				if(stop == true)
				{
					break;
				}

				try
				{
					length = fs.Read(temp_buffer, 0, temp_buffer.Length);
					if(length != 0)
					{
						// The whole temp buffer is appended and the unused tail is then trimmed;
						// for example, length 476,000 appends 1,024,000 bytes and removes the last
						// 548,000.
						buffer.AddRange(temp_buffer);
						if(temp_buffer.Length > length)
						{
							int remove_count = temp_buffer.Length - length;
							buffer.RemoveRange(buffer.Count - remove_count, remove_count);
						}
					}
				}
				catch(Exception e)
				{
					Debug.LogError(e.Message);
					// Null here leaves data null below, so a read error reaches the callback as
					// null.
					buffer = null;
					break;
				}
				yield return null;
			} while (0 < length);

			fs.Close();
			fs.Dispose();
			temp_buffer = null;

			// A stopped reader ends without calling back, so its caller gets no result at all.
			if(stop == true)
			{
				yield break;
			}

			byte[] data = null;
			if(buffer != null)
			{
				if(encrypto_ == true)
				{
					data = GameSystem.instance.crypto_service.DecryptAES(buffer.ToArray());
				}
				else
				{
					data = buffer.ToArray();
				}
			}
			
			if(stop == false)
			{
				callback_(data);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Root folder for all files; Awake sets it to persistentDataPath plus /Data.
	/// </summary>
	public static string kStoragePath = string.Empty;
	public static readonly string kResourceDirectory = "Assets";
	public void CreateDir()
	{
		if (!Directory.Exists(kStoragePath))
		{
			Directory.CreateDirectory(kStoragePath);
		}
		if (!Directory.Exists(kStoragePath + "/" + kResourceDirectory))
		{
			Directory.CreateDirectory(kStoragePath + "/" + kResourceDirectory);
		}
	}

	public bool Exists(string file_name)
	{
		return File.Exists(CreatePath(file_name));
	}

	public void Delete(string file_name)
	{
		if(Exists(file_name) == false) { return; }

		File.Delete(CreatePath(file_name));
	}
	
	/// <summary>
	/// Runs over several frames; see DeleteInternal.
	/// </summary>
	public void DeleteResource(string[] excluded, Action callback)
	{
		StartCoroutine(DeleteInternal(excluded, callback));
	}

	/// <summary>
	/// The callback gets true on success, and false if the file could not be opened or a chunk
	/// write failed.
	/// </summary>
	public void Write(string file_name, byte[] in_data, bool encrypto, Action<bool> callback)
	{
		StartCoroutine(Write_Cor(file_name, in_data, encrypto, callback));
	}

	/// <summary>
	/// Synchronous counterpart of Write; it logs and returns false on any exception, including one
	/// thrown during encryption.
	/// </summary>
	public bool WriteImmediate(string file_name, byte[] in_data, bool encrypto)
	{
		bool ret = true;
		string path = CreatePath(file_name);
		try
		{
			byte[] data = encrypto == false ? in_data : GameSystem.instance.crypto_service.EncryptAES(in_data);
			File.WriteAllBytes(path, data);
		}
		catch(Exception e)
		{
			Debug.LogError(e.Message);
			ret = false;
		}
		return ret;
	}

	/// <summary>
	/// The newest reader goes to index 0, and Update steps the list from the end, so older readers
	/// advance first in each frame. Setting enabled wakes Update, which turns itself off again when
	/// the list is empty.
	/// </summary>
	public Reader Read(string file_name, bool encrypto, Action<byte[]> callback)
	{
		Reader ret = new Reader(CreatePath(file_name), encrypto, callback);
		if(task_.Count >= kReadMax)
		{
			queue_.Enqueue(ret);
		}
		else
		{
			task_.Insert(0, ret);
		}
		enabled = true;
		return ret;
	}

	public void StopRead(Reader reader)
	{
		// Takes effect on the reader's next step; a queued reader still waits for its turn and
		// then ends without calling back.
		reader.stop = true;
	}

	public void StopReadAll()
	{
		// Queued readers are dropped outright and never call back; active ones are flagged so they
		// close their files and end on their next step.
		queue_.Clear();

		foreach(var task in task_)
		{
			task.stop = true;
		}
	}

	/// <summary>
	/// Logs and returns null when the file is missing or unreadable, or when decryption throws.
	/// </summary>
	public byte[] ReadImmediate(string file_name, bool encrypto)
	{
		byte[] data = null;
		string path = CreatePath(file_name);
		try
		{
			if(encrypto == true)
			{
				byte[] buffer = File.ReadAllBytes(path);
				data = GameSystem.instance.crypto_service.DecryptAES(buffer);
			}else
			{
				data = File.ReadAllBytes(path);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
			data = null;
		}
		return data;
	}

	IEnumerator Write_Cor(string file_name, byte[] in_data, bool encrypto, Action<bool> callback)
	{
		string path = CreatePath(file_name);
		// Encryption runs in one go up front; only the disk writes are spread across frames.
		byte[] data = encrypto == false ? in_data : GameSystem.instance.crypto_service.EncryptAES(in_data);
		MemoryStream ms = new MemoryStream(data);

		FileStream fs = null;
		try
		{
			// FileMode.Create truncates any existing file.
			fs = new FileStream(path, FileMode.Create, FileAccess.Write);
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
			ms.Close();
			ms.Dispose();
			if(fs != null) { 
				fs.Close(); 
				fs.Dispose(); 
			}
			callback(false);
			yield break;
		}
		
		int length = 0;
		byte[] temp_buffer = new byte[1024000];
		bool ret = true;
		do
		{
			try
			{
				length = ms.Read(temp_buffer, 0, temp_buffer.Length);
				// At end of data the loop exits directly, so the final empty read costs no extra
				// frame.
				if (length == 0)
				{
					break;
				}

				fs.Write(temp_buffer, 0, length);
			}
			catch (Exception e)
			{
				Debug.LogError(e.Message);
				ret = false;
				break;
			}
			yield return null;
		} while (0 < length);

		ms.Close();
		ms.Dispose();
		fs.Close();
		fs.Dispose();
		temp_buffer = null;
		callback(ret);
	}

	private string CreatePath(string file_name)
	{
		return (kStoragePath + "/" + file_name);
	}
	
	/// <summary>
	/// Deletes the top-level files of the resource folder whose names are not in excluded, using an
	/// exact, case-sensitive match. A matched name is removed from the list, so later files are
	/// compared against fewer names. It yields once per 101 deletions and once more before the
	/// optional callback, so the callback always comes at least one frame later.
	/// </summary>
	IEnumerator DeleteInternal(string[] excluded, Action callback)
	{
		int return_count = 0;
		List<string> excluded_list = new List<string>();
		if(excluded != null)
		{
			excluded_list.AddRange(excluded);
		}
		DirectoryInfo dir_info = new DirectoryInfo(kStoragePath + "/" + kResourceDirectory);
		FileInfo[] files = dir_info.GetFiles();
		int remove_index = -1;
		for (int i = 0; i < files.Length; i++)
		{
			remove_index = -1;
			for(int j = 0; j < excluded_list.Count; j++)
			{
				if(files[i].Name == excluded_list[j])
				{
					remove_index = j;
					break;
				}
			}
			if(remove_index != -1)
			{
				excluded_list.RemoveAt(remove_index);
				continue;
			}

			files[i].Delete();
			return_count++;

			if(return_count > 100) {
				return_count = 0;
				yield return null;
			}
		}
		
		yield return null;
		if(callback != null)
		{
			callback();
		}
	}
	/// <summary>
	/// Readers stepped every Update; Read and Update add to it only while it holds fewer than
	/// kReadMax.
	/// </summary>
	List<Reader> task_ = new List<Reader>();
	/// <summary>
	/// Readers waiting for a free slot, promoted one per Update in arrival order.
	/// </summary>
	Queue<Reader> queue_ = new Queue<Reader>();

	void Awake()
	{
		kStoragePath = Application.persistentDataPath + "/Data";

		// Stays off until Read gives it work.
		enabled = false;
	}

	// Update is called once per frame
	void Update()
	{
		if(task_.Count == 0)
		{
			enabled = false;
			return;
		}
		// Walks backward so that removing a finished reader does not shift readers not yet
		// visited.
		for(int i = task_.Count-1; i >= 0; i--)
		{
			if(task_[i].MoveNext() == false)
			{
				task_.Remove(task_[i]);
			}
		}

		// Only one queued reader is promoted per frame, even when several slots are free.
		if(task_.Count < kReadMax && 0 < queue_.Count)
		{
			task_.Insert(0, queue_.Dequeue());
		}
	}
}
