/*
 * Collects trace messages from caller threads into a shared queue and lets a background worker
 * write them to a per-day folder, echo them to subscribers and delete old day folders. Add filters
 * each message by a level bitmask, builds a time, Id and level prefix, cuts long text, splits
 * multi-line text and, for level 0, raises a mail event. StartThread creates the worker and hands
 * it the same queue object as qRead, so lines queued before that call wait until the worker drains
 * them. The static _traceSync lock guards both queues. The worker stops once Destroy is set and
 * the queue is empty, then writes a closing runtime line.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using System.Globalization;

namespace DMCTrace
{
	public class CNorvatecTrace
	{
		public delegate void DoListTraceEvent(object sender, String TraceMsg);

		public delegate void DoMailEvent(object sender, String Id, String Subject, String Msg, String[] Files);

		/// <summary>
		/// Gate for Add: while false, only level 0 messages passed to the four-argument overload
		/// are queued, because the three-argument overload returns before calling it.
		/// </summary>
		public bool _Activated;

		public string _Version;

		public string _Name;

		/// <summary>
		/// One lock for every instance and worker thread; it guards qWrite/qRead and the worker's
		/// file queue.
		/// </summary>
		public static Object _traceSync;

		public Queue qWrite;

		public CThreadTrace objThread;

		/// <summary>
		/// Bitmask of accepted levels; a level passes only when all of its bits are set here. The
		/// default int.MaxValue accepts any level within the low 31 bits, and StartThread
		/// overwrites this value.
		/// </summary>
		public Int64 Tracelevel;

		public string PathEmailError;

		public string ReceiverEmail;

		/// <summary>
		/// Static, so the last constructed instance decides for all of them; when true, the worker
		/// stops echoing lines to subscribers and StartThread sends an extra header.
		/// </summary>
		static bool _fAppRunningAsService;

		DoListTraceEvent ListTraceEvent;

		CultureInfo cultureinfo;

		private DoMailEvent MailEvent;

		public event DoListTraceEvent FireListTrace
		{
			// Lock-free subscribe: if another thread changed the field between the read and the
			// swap, CompareExchange returns that newer value and the loop retries with it.
			add
			{
				DoListTraceEvent doListTraceEvent = ListTraceEvent;
				DoListTraceEvent comparand;
				do
				{
					comparand = doListTraceEvent;
					DoListTraceEvent updated = (DoListTraceEvent)Delegate.Combine(comparand, value);
					doListTraceEvent = Interlocked.CompareExchange(ref ListTraceEvent, updated, comparand);
				}
				while (doListTraceEvent != comparand);
			}
			remove
			{
				DoListTraceEvent doListTraceEvent = ListTraceEvent;
				DoListTraceEvent comparand;
				do
				{
					comparand = doListTraceEvent;
					DoListTraceEvent updated = (DoListTraceEvent)Delegate.Remove(comparand, value);
					doListTraceEvent = Interlocked.CompareExchange(ref ListTraceEvent, updated, comparand);
				}
				while (doListTraceEvent != comparand);
			}
		}

		public event DoMailEvent FireMail
		{
			// Same compare-and-swap retry loop as FireListTrace, applied to the mail handlers.
			add
			{
				DoMailEvent doMailEvent = MailEvent;
				DoMailEvent comparand;
				do
				{
					comparand = doMailEvent;
					DoMailEvent updated = (DoMailEvent)Delegate.Combine(comparand, value);
					doMailEvent = Interlocked.CompareExchange(ref MailEvent, updated, comparand);
				}
				while (doMailEvent != comparand);
			}
			remove
			{
				DoMailEvent doMailEvent = MailEvent;
				DoMailEvent comparand;
				do
				{
					comparand = doMailEvent;
					DoMailEvent updated = (DoMailEvent)Delegate.Remove(comparand, value);
					doMailEvent = Interlocked.CompareExchange(ref MailEvent, updated, comparand);
				}
				while (doMailEvent != comparand);
			}
		}

		public CNorvatecTrace()
		{
			_Version = "";
			_Name = "";
			Tracelevel = int.MaxValue;
			PathEmailError = "";
			ReceiverEmail = "";
			// The static lock object is shared by all instances and workers, so an existing one
			// is kept, as in the other overload.
			if (_traceSync == null)
			{
				_traceSync = new Object();
			}
			// Running as a service is judged only by the current user name equalling SYSTEM in any
			// letter case.
			_fAppRunningAsService = (SystemInformation.UserName.ToUpper() == "SYSTEM");
			GetVersion();
			cultureinfo = new CultureInfo("en-US");
			PathEmailError = "";
			qWrite = new Queue();
			qWrite.Clear();
		}

		public CNorvatecTrace(string PathEmailError, string ReceiverEmail)
		{
			_Version = "";
			_Name = "";
			Tracelevel = int.MaxValue;
			this.PathEmailError = "";
			this.ReceiverEmail = "";
			if (_traceSync == null)
			{
				_traceSync = new Object();
			}
			_fAppRunningAsService = (SystemInformation.UserName.ToUpper() == "SYSTEM");
			GetVersion();
			cultureinfo = new CultureInfo("en-US");
			// Both fields are reset to "" above and only take the arguments here, after version
			// and culture setup.
			this.PathEmailError = PathEmailError;
			this.ReceiverEmail = ReceiverEmail;
			qWrite = new Queue();
			qWrite.Clear();
		}

		public void Add(enuTraceLev Level, string Id, string Msg)
		{
			if (_Activated)
			{
				string[] files = new string[0];
				Add(Level, Id, Msg, files);
			}
		}

		public void Add(enuTraceLev Level, string Id, string Msg, string[] Files)
		{
			long levelValue = (long)Level;
			// Example: Level 4 with Tracelevel 6 gives 4 & 6 = 4, so it passes; with Tracelevel 3
			// it gives 0, so it is dropped. Level 0 skips this filter.
			if ((!_Activated || (levelValue & Tracelevel) != levelValue) && levelValue != 0L)
			{
				return;
			}
			// Any exception, including one thrown by a mail handler or a null Id or Msg, is
			// swallowed, and the message is not queued.
			try
			{
				StringBuilder stringBuilder = new StringBuilder();
				// The time uses the current culture's long time pattern; the milliseconds are
				// padded to three digits.
				stringBuilder.Append(string.Format(cultureinfo, "[{0}_{1:d3}]: ", DateTime.Now.ToLongTimeString(), DateTime.Now.Millisecond));
				// Short Ids are padded to 8 chars with underscores, so "AB" becomes "AB______";
				// longer Ids are kept whole.
				stringBuilder.Append("[" + Id.PadRight(8, '_') + "]: ");
				stringBuilder.Append("[" + string.Format("lev_{0}", levelValue) + "]: ");
				string prefix = stringBuilder.ToString();
				// A mail is raised only for level 0, only when there is a subscriber, and never
				// for Id "BRALAVIO" in any letter case. The mail carries the full message,
				// before the 2500-char cut below.
				if (levelValue == 0L && MailEvent != null && Id.ToUpper() != "BRALAVIO")
				{
					StringBuilder subject = new StringBuilder();
					subject.Append("Bralavio Client Error ");
					subject.Append(SystemInformation.ComputerName);
					subject.Append(" ");
					subject.Append(DateTime.Now.ToString());
					subject.Append(":");
					StringBuilder body = new StringBuilder();
					body.Append(prefix);
					body.Append(Msg);
					MailEvent(this, Id, subject.ToString(), body.ToString(), Files);
				}
				string message;
				if (Msg.Length > 2500)
				{
					// Example: a 3000-char message keeps its first 2500 chars and gets a note that
					// 500 chars remain.
					int remaining = Msg.Length - 2500;
					message = Msg.Substring(0, 2500) + "  <<< showing only 2500 chars, remaining (" + remaining.ToString() + ") chars not shown...";
				}
				else
				{
					message = Msg;
				}
				char[] separator = "\r\n".ToCharArray();
				// Splitting on '\r' and '\n' separately turns "a\r\nb" into "a", "" and "b". Only
				// the first piece gets the full prefix and later ones get "=> ", so "b" is queued
				// as "=> b" and the empty piece is skipped.
				string[] lines = message.Split(separator);
				if (lines.Length > 1)
				{
					foreach (string line in lines)
					{
						if (line.Length > 0)
						{
							lock (_traceSync)
							{
								qWrite.Enqueue(prefix + line);
							}
						}
						prefix = "=> ";
					}
				}
				else
				{
					lock (_traceSync)
					{
						// A single-line message is queued even when it is empty; the worker drops
						// empty lines later.
						qWrite.Enqueue(prefix + message);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		public void StartThread(Int64 Activate, Int64 MaxDays, string PathTrace, string Filename, Int64 Tracelevel)
		{
			// Only the current ListTraceEvent handlers are attached to the worker, so subscribers
			// added to FireListTrace later never see worker output.
			string timestamp = string.Format(cultureinfo, "[{0}_{1:d3}]: ", DateTime.Now.ToLongTimeString(), DateTime.Now.Millisecond);
			if (ListTraceEvent != null)
			{
				ListTraceEvent(this, timestamp + "Start Tracing Thread");
			}
			this.Tracelevel = Tracelevel;
			// Each call creates a new worker and thread on the same qWrite; objThread refers only
			// to the latest one.
			CThreadTrace cThreadTrace = new CThreadTrace();
			Thread thread = new Thread(cThreadTrace.Execute);
			cThreadTrace.qRead = qWrite;
			cThreadTrace.Activate = Activate;
			cThreadTrace.MaxDays = MaxDays;
			cThreadTrace.PathTrace = PathTrace;
			cThreadTrace.Filename = Filename;
			cThreadTrace.FireListTrace += ListTraceEvent;
			objThread = cThreadTrace;
			// The thread is started only after every worker field is set, so Execute sees the
			// final values.
			thread.Start();
			timestamp = string.Format(cultureinfo, "[{0}_{1:d3}]: ", DateTime.Now.ToLongTimeString(), DateTime.Now.Millisecond);
			if (ListTraceEvent != null)
			{
				ListTraceEvent(this, timestamp + "Running Trace Thread");
			}
			if (ListTraceEvent != null && _fAppRunningAsService)
			{
				ListTraceEvent(this, timestamp + "TRACING AND DEBUGGING.");
				ListTraceEvent(this, timestamp + "Tracing info:");
				ListTraceEvent(this, timestamp + "----------------------");
				ListTraceEvent(this, timestamp + "Apppath: " + PathTrace);
				ListTraceEvent(this, timestamp + "----------------------");
			}
		}

		private void GetVersion()
		{
			try
			{
				// The assembly full name has the form "Name, Version=x, ...". Part 1 is stripped
				// to the bare version, and on any failure only _Version gets a fallback while
				// _Name stays "".
				string[] parts = Assembly.GetExecutingAssembly().FullName.Split(',');
				_Version = parts[1].Replace("Version=", "").Trim();
				_Name = parts[0] + " ";
			}
			catch
			{
				_Version = "1.0.0";
			}
		}

		public class CThreadTrace
		{
			CultureInfo cultureinfo;

			/// <summary>
			/// Set from outside to end Execute's loop; lines still queued are written first.
			/// </summary>
			public bool Destroy;

			public string PathTrace;

			public string Filename;

			public Int64 MaxDays;

			public Int64 Activate;

			private DoListTraceEvent ListTraceEvent;

			public Queue qRead;

			/// <summary>
			/// Current day folder with a trailing backslash, or "" after a failed creation, in
			/// which case Filename alone is used as the path.
			/// </summary>
			public string ActivePath;

			/// <summary>
			/// Starts as DateTime.MinValue, so the first loop pass always sets up the day folder.
			/// </summary>
			public DateTime tsLastFileCreate;

			public event DoListTraceEvent FireListTrace
			{
				add
				{
					DoListTraceEvent doListTraceEvent = ListTraceEvent;
					DoListTraceEvent comparand;
					do
					{
						comparand = doListTraceEvent;
						DoListTraceEvent updated = (DoListTraceEvent)Delegate.Combine(comparand, value);
						doListTraceEvent = Interlocked.CompareExchange(ref ListTraceEvent, updated, comparand);
					}
					while (doListTraceEvent != comparand);
				}
				remove
				{
					DoListTraceEvent doListTraceEvent = ListTraceEvent;
					DoListTraceEvent comparand;
					do
					{
						comparand = doListTraceEvent;
						DoListTraceEvent updated = (DoListTraceEvent)Delegate.Remove(comparand, value);
						doListTraceEvent = Interlocked.CompareExchange(ref ListTraceEvent, updated, comparand);
					}
					while (doListTraceEvent != comparand);
				}
			}

			public CThreadTrace()
			{
				PathTrace = "";
				Filename = "";
				MaxDays = 15L;
				Activate = 1L;
				ActivePath = "";
			}

			public void Execute()
			{
				Queue fileQueue = new Queue();
				DateTime lastFlush = DateTime.Now;
				DateTime started = DateTime.Now;
				cultureinfo = new CultureInfo("en-US");
				string timestamp = string.Format(cultureinfo, "[{0}_{1:d3}]: ", DateTime.Now.ToLongTimeString(), DateTime.Now.Millisecond);
				lock (CNorvatecTrace._traceSync)
				{
					qRead.Enqueue(timestamp + "Start Trace Handling Thread");
				}
				// Lines still waiting when Destroy is set get one more pass.
				while (!Destroy || qRead.Count > 0)
				{
					try
					{
						// Runs on the first pass and again whenever the calendar day changes,
						// pointing output to "PathTrace\yyyy-MM-dd\".
						if (tsLastFileCreate != DateTime.Today)
						{
							timestamp = string.Format(cultureinfo, "[{0}_{1:d3}]: ", DateTime.Now.ToLongTimeString(), DateTime.Now.Millisecond);
							tsLastFileCreate = DateTime.Today;
							ActivePath = Path.Combine(PathTrace, string.Format(cultureinfo, "{0:yyyy-MM-dd}", tsLastFileCreate)) + "\\";
							try
							{
								if (!Directory.Exists(ActivePath))
								{
									Directory.CreateDirectory(ActivePath);
								}
								lock (CNorvatecTrace._traceSync)
								{
									qRead.Enqueue(timestamp + "Good: Activate Trace-file: " + ActivePath + Filename);
								}
							}
							catch (Exception ex)
							{
								lock (CNorvatecTrace._traceSync)
								{
									qRead.Enqueue(timestamp + "ERROR - Unable to create Tracing Directory " + ActivePath + ex.Message + ex.StackTrace);
								}
								ActivePath = "";
							}
							try
							{
								// Example: with MaxDays 15, a "20*" folder created 15 days and 2
								// hours ago has Days = 15 and is deleted; MaxDays 0 or less turns
								// pruning off.
								if (MaxDays > 0)
								{
									string[] directories = Directory.GetDirectories(PathTrace, "20*");
									foreach (string directory in directories)
									{
										if ((DateTime.Now - Directory.GetCreationTime(directory)).Days >= MaxDays)
										{
											Directory.Delete(directory, recursive: true);
											lock (CNorvatecTrace._traceSync)
											{
												qRead.Enqueue(timestamp + "Info: Delete old Tracingdirectory: " + directory);
											}
										}
									}
								}
							}
							catch (Exception ex)
							{
								lock (CNorvatecTrace._traceSync)
								{
									qRead.Enqueue(timestamp + "ERROR - Unable to Cleanup old Tracingdirectories " + ex.Message + ex.StackTrace);
								}
							}
						}
						Thread.Sleep(50);
						if (qRead.Count > 0)
						{
							// The count is read outside the lock, but each dequeue takes it, so
							// callers can keep adding lines while this loop drains them.
							while (qRead.Count > 0)
							{
								string line;
								lock (CNorvatecTrace._traceSync)
								{
									object obj = qRead.Dequeue();
									line = ((obj != null) ? obj.ToString() : "");
								}
								if (line.Length <= 0)
								{
									continue;
								}
								StringBuilder stringBuilder = new StringBuilder();
								foreach (char c in line)
								{
									// Chars below 20 are written as "#$" plus two hex digits, so a
									// tab (9) becomes "#$09".
									if (c < 20)
									{
										stringBuilder.Append(string.Format("#${0:x2}", (int)c));
									}
									else
									{
										stringBuilder.Append(c);
									}
								}
								line = stringBuilder.ToString();
								lock (CNorvatecTrace._traceSync)
								{
									fileQueue.Enqueue(line);
								}
								// Each cleaned line is echoed to subscribers only when not running
								// as a service.
								if (!CNorvatecTrace._fAppRunningAsService && ListTraceEvent != null)
								{
									ListTraceEvent(this, line);
								}
							}
						}
						TimeSpan sinceFlush = DateTime.Now - lastFlush;
						// Lines go to the file when some are waiting and either the Seconds
						// component of the time since the last flush is at least 5 or more than
						// 1000 lines wait.
						if (fileQueue.Count > 0 && (sinceFlush.Seconds >= 5 || fileQueue.Count > 1000))
						{
							lastFlush = DateTime.Now;
							FlushQToFile(fileQueue, ActivePath + Filename);
							GC.Collect();
						}
					}
					catch (Exception ex)
					{
						// A file that cannot be opened keeps its lines queued for the next flush.
						WriteErr2File(ex.Message, ActivePath + Filename);
					}
				}
				try
				{
					// Shutdown writes a closing line and flushes. Clearing qRead afterwards
					// discards any line a caller added after the loop ended.
					timestamp = string.Format(cultureinfo, "[{0}_{1:d3}]: ", DateTime.Now.ToLongTimeString(), DateTime.Now.Millisecond);
					TimeSpan runtime = DateTime.Now - started;
					// Example: after 1.5 hours this prints "0.06250 1.50000:30:00", showing total
					// days, total hours, then the minute and second components.
					fileQueue.Enqueue(timestamp + "Trace Thread Ends - Runtime(days hours:minutes:seconds): " + runtime.TotalDays.ToString("0.00000") + " " + runtime.TotalHours.ToString("0.00000") + ":" + runtime.Minutes.ToString("00") + ":" + runtime.Seconds.ToString("00"));
					FlushQToFile(fileQueue, ActivePath + Filename);
					lock (CNorvatecTrace._traceSync)
					{
						qRead.Clear();
					}
					fileQueue.Clear();
				}
				catch (Exception)
				{
				}
			}

			/// <summary>
			/// Each char keeps only its low 8 bits: 'é' (233) stays 233, while '€' (8364) becomes
			/// 172.
			/// </summary>
			public byte[] GetBytes(string DataIn)
			{
				int i = 0;
				byte[] bytes = new byte[DataIn.Length];
				foreach (char c in DataIn)
				{
					bytes[i] = (byte)c;
					i++;
				}
				return bytes;
			}

			/// <summary>
			/// Appends one time-stamped, tab-separated error line. If the file cannot be written,
			/// the error is only passed to subscribers.
			/// </summary>
			private void WriteErr2File(string err, string TraceFname)
			{
				try
				{
					using (StreamWriter streamWriter = File.AppendText(TraceFname))
					{
						try
						{
							if (err != null)
							{
								string line = string.Format("{0}\t ERROR: {1}", DateTime.Now.ToLongTimeString(), err);
								streamWriter.WriteLine(line);
								if (ListTraceEvent != null)
								{
									ListTraceEvent(this, line);
								}
							}
						}
						catch
						{
							if (ListTraceEvent != null)
							{
								ListTraceEvent(this, "Unable to log messages: " + err);
							}
						}
						streamWriter.Close();
					}
				}
				catch
				{
					if (ListTraceEvent != null)
					{
						ListTraceEvent(this, "Unable to log messages: " + err);
					}
				}
			}

			/// <summary>
			/// An error opening the file propagates to Execute, leaving the queue untouched. An
			/// error on one line is reported and the loop goes on, but that line has already been
			/// dequeued and is lost.
			/// </summary>
			private void FlushQToFile(Queue FileQueue, string TraceFilename)
			{
				using (StreamWriter streamWriter = File.AppendText(TraceFilename))
				{
					while (FileQueue.Count > 0)
					{
						try
						{
							object obj = null;
							lock (CNorvatecTrace._traceSync)
							{
								obj = FileQueue.Dequeue();
							}
							if (obj != null)
							{
								streamWriter.WriteLine(obj.ToString());
							}
						}
						catch
						{
							if (ListTraceEvent != null)
							{
								ListTraceEvent(this, "ERROR ON FLUSHING QUEUE TO LOGFILE... ");
							}
						}
					}
					streamWriter.Close();
				}
			}
		}
	}
}
