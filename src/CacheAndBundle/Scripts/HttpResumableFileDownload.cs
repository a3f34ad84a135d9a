/*
 * Downloads one remote file over HTTP into a local file, resuming from the bytes already on disk.
 * The constructor sends a synchronous HEAD request for the remote size and last-modified time.
 * Failures there are stored in Exception instead of thrown, and download() then only logs.
 * download() is a coroutine: checkLocalFile decides whether to skip, restart or resume, the
 * missing byte range is requested asynchronously, and the body is streamed to disk one buffer per
 * frame.
 */
using System;
using System.Net;
using System.IO;
using System.Collections;

[Serializable]
public class HttpResumableFileDownload {
	
	private string remoteFileName;
	private string localFileName;
	private DateTime remoteLastModified;
	private DateTime localLastModified;
	private long remoteFileSize;
	private long localFileSize;
	private HttpWebResponse asynckResponse;
	private Exception exception;
	private bool working;

	public HttpResumableFileDownload(string remoteFileName, string localFileName) {
		this.remoteFileName = remoteFileName;
		this.localFileName = localFileName;
		try {
			checkRemoteFile();
			if( File.Exists(localFileName) ) {
				localLastModified = File.GetLastWriteTime(localFileName);
			}
		}
		catch(Exception e) {
			exception = e;
		}
	}

	public string RemoteFileName {
		get {
			return remoteFileName;
		}
	}
	
	public string LocalFileName {
		get {
			return localFileName;
		}
	}
	
	public DateTime RemoteLastModified {
		get {
			return remoteLastModified;
		}
	}
	
	public DateTime LocalLastModified {
		get {
			return localLastModified;
		}
	}
	
	public long RemoteFileSize {
		get {
			return remoteFileSize;
		}
	}
	
	public long LocalFileSize {
		get {
			return localFileSize;
		}
	}

	public Exception Exception {
		get {
			return exception;
		}
	}
	
	public bool Working {
		get {
			return working;
		}
	}

	public bool IsOutdate {
		get {
			// A missing local file always counts as outdated. Otherwise the remote time must be
			// later than the local write time.
			return File.Exists(localFileName) ? remoteLastModified > localLastModified : true;
		}
	}

	private void checkRemoteFile() {
		HttpWebRequest request = (HttpWebRequest)WebRequest.Create(remoteFileName);
		request.Method = "HEAD";
		HttpWebResponse response = (HttpWebResponse)request.GetResponse();
		remoteLastModified = response.LastModified;
		remoteFileSize = response.ContentLength;
		response.Close();
	}

	public IEnumerator download() {
		working = true;
		if( exception == null ) {
			if( checkLocalFile() ) { //Local file ok, already downloaded
				working = false;
				yield break;
			}
			
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create(remoteFileName);
			request.Timeout = 30000; //30 secs
			// Requests only the missing tail: with 400 of 1000 bytes on disk, the range is 400 to
			// 999.
			request.AddRange((int)localFileSize, (int)remoteFileSize - 1);
			request.Method = "GET";
			// The callback runs on another thread and hands over the response or the error through
			// fields that the loop below polls each frame.
			request.BeginGetResponse(new AsyncCallback(asynckCallback), request);
			
			while( asynckResponse == null && exception == null ) {
				yield return null; //Waiting...
			}
			
			if( exception == null ) {
				int bufferSize = 1024 * 1024 * 3;
				Stream inStream = asynckResponse.GetResponseStream();
				// Appends when resuming; creates or truncates the file when starting from zero.
				FileStream outStream = new FileStream(localFileName, localFileSize > 0 ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.ReadWrite, bufferSize);
				int count;
				byte[] buff = new byte[bufferSize];
				while((count = inStream.Read(buff, 0, bufferSize)) > 0) {
					try {
						outStream.Write(buff, 0, count);
						outStream.Flush();
						localFileSize = outStream.Length;
					}
					catch(Exception e) {
						exception = e;
						break;
					}
					// Yields after each chunk, so comparing LocalFileSize with RemoteFileSize can
					// report progress between frames.
					yield return null;
				}
				localFileSize = outStream.Length;
				outStream.Close();
				inStream.Close();
				request.Abort();
				asynckResponse.Close();
				// Cleared so that a later download() call waits for its own response instead of
				// reusing this one.
				asynckResponse = null; //For waiting see above 
			}
		}
		else {
			UnityEngine.Debug.LogError("Check previous exception.");
		}
		working = false;
	}

	private void asynckCallback(IAsyncResult result) {
		try {
			HttpWebRequest request = (HttpWebRequest)result.AsyncState;
			this.asynckResponse = (HttpWebResponse)request.EndGetResponse(result);
		}
		catch(Exception e) {
			exception = e;
			UnityEngine.Debug.LogException(exception);
		}
	}

	private bool checkLocalFile() {
		FileInfo localInfo = new FileInfo(localFileName);
		localFileSize = localInfo.Exists ? localInfo.Length : 0;
		// Complete only when the sizes match and the copy is not outdated. A larger or outdated
		// local file is deleted, so the download restarts at byte 0. A smaller, current file is
		// kept for resuming.
		bool ok = localFileSize == remoteFileSize && !IsOutdate;
		if( !ok ) {
			if( localFileSize > remoteFileSize || IsOutdate ) {
				if( localInfo.Exists )
					localInfo.Delete();
				localFileSize = 0;
			}
		}
		return ok;
	}
}
