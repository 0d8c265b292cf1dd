/*
 * Uploads each entry in CrashReport.reports as a plain-text file to a web server, starting one
 * coroutine per report. Each report gets a Guid built from an MD5 hash of its text, so identical
 * text always yields the same id. That Guid is written into the uploaded copy and shown to the
 * user afterwards. A successful upload removes the report; a failure is only logged, so the report
 * remains for a later SendReports call.
 */
using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

using UnityEngine;

namespace Zenmetor.CrashReporter
{
	using AsyncOperations.Coroutines;
	
	public class CrashReporterRuntime : ICrashReporter
	{
		public CrashReporterRuntime(ICoroutineStarter coroutineStarter, string siteAddress = "http://crashlog.example/", string uploadPath = "uploadCrashlog", string showPath = "#log_", string formParameterName = "crashlog")
		{
			// The upload and show URLs are both built relative to the resolved site address.
			Uri uri = new Uri(CrashLogServer.Resolve(siteAddress));
			_coroutineStarter = coroutineStarter;
			_uploadURL = new Uri(uri, uploadPath).ToString();
			_showURL = new Uri(uri, showPath).ToString();
			_formParameterName = formParameterName;
		}
		
		public void SendReports()
		{
			foreach(CrashReport report in CrashReport.reports)
			{
				Upload(report.text, (guid, result) => {
				                 			// A null or empty result means the WWW request
				                 			// finished without an error.
				                 			if (string.IsNullOrEmpty(result))
				                 			{
				                 				NativeMessage.ShowAlert("Crash report uploaded", guid.ToString(), (index) => {
				                 				                        						if (index == 1)
				                 				                        						{
				                 				                        							Application.OpenURL(_showURL + guid);
				                 				                        						}
				                 				                        					}, "OK", "Open In Browser");
				                 				report.Remove();
				                 			}
				                 			else
				                 			{
				                 				Debug.Log(result);
				                 			}
				                 		});
			}
		}
		
		private void Upload(string reportText, Action<Guid, string> completeHandler)
		{
			// MD5 produces exactly the 16 bytes that the Guid constructor requires.
			Guid guid = new Guid(_md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(reportText)));
			_coroutineStarter.StartCoroutine(
				PostCoroutine(ExtractFileName(reportText), ModifyReport(reportText, guid), (result) => { completeHandler(guid, result); }));
		}
		
		private IEnumerator PostCoroutine(string fileName, string content, Action<string> completeHandler)
		{
			var form = new WWWForm();
			form.AddBinaryData(_formParameterName, Encoding.UTF8.GetBytes(content), fileName, "text/plain");
			var w = new WWW(_uploadURL, form);
			// Waits until the request completes; the error is null on success.
			yield return w;
			completeHandler(w.error);
		}
		
		//HACK: Hacking of the report. Remove added data and add matching Guid.
		private string ModifyReport(string report, Guid guid)
		{
			StringBuilder sb = new StringBuilder(report);
			
			// Strips the key text up to the end of its line; the newline stays, because . does not
			// match it.
			var match = Regex.Match(report, "CrashReporter Key:(.*)");
			if (match.Success)
			{
				sb.Remove(match.Groups[0].Index, match.Groups[0].Length);
			}
			
			match = Regex.Match(report, "Incident Identifier:(.*\n)");
			if (match.Success)
			{
				// Replaces everything after "Incident Identifier:", up to and including its
				// newline, with a space and the Guid. Both inserts use the same index, so the
				// space ends up before the Guid.
				var index = match.Groups[1].Index;
				sb.Remove(index, match.Groups[1].Length);
				sb.Insert(index, guid);
				sb.Insert(index, ' ');
			}
			
			return sb.ToString();
		}
		
		private string ExtractFileName(string report)
		{
			StringBuilder sb = new StringBuilder();
			
			var match = Regex.Match(report, @"Process:\s*(.*?) \[");
			if (match.Success)
			{
				sb.Append(match.Groups[1].Value);
			}
			// Separators are appended even when a field is missing. For example, process MyGame
			// with no parsable date gives MyGame__<device>_unity.crash.
			sb.Append('_');
			
			match = Regex.Match(report, @"Date/Time:\s*(.*)");
			DateTime time;
			if (match.Success && DateTime.TryParse(match.Groups[1].Value, out time))
			{
				sb.Append(time.ToString("yyyy-MM-dd-HHmmss"));
			}
			sb.Append('_');
			sb.Append(SystemInfo.deviceName);
			
			sb.Append('_');
			sb.Append("unity");
			
			sb.Append(".crash");
			
			return sb.ToString();
		}
		
		MD5 _md5Hasher = MD5.Create();
		private string _uploadURL;
		private string _showURL;
		private string _formParameterName;
		private ICoroutineStarter _coroutineStarter;
	}
}
