using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;

namespace Elnovik.Update
{
	/// <summary>
	/// Fetches a small XML file asynchronously and compares its version with the installed one.
	/// Results come back through the four events. They run on the callback thread that completes
	/// the download, not on the caller's thread.
	/// </summary>
	public class WebVersionCheck
	{
		#region Fields (8) 

		private const string xpathAbstract = @"/webvercheck/@abstract";
		private const string xpathCustom = @"/webvercheck";
		private const string xpathDownloadURL = @"/webvercheck/@downloadURL";
		private const string xpathVersion = @"/webvercheck/@version";
		private const int BUFFER_SIZE = 1024;
		private string _xpathAbstract = @"/webvercheck/@abstract";
		private string _xpathCustom = @"/webvercheck";
		private string _xpathDownloadURL = @"/webvercheck/@downloadURL";
		private string _xpathVersion = @"/webvercheck/@version";
		private UpdateAvailable _updateAvailable = null;
		private UpdateAvailableXmlDoc _updateAvailableXmlDoc = null;
		private UpdateUnavailable _updateUnavailable = null;
		private ExceptionOccurred _exceptionOccurred = null;


		#endregion Fields 

		#region Delegates and Events (8) 

		// Delegates (4) 

		public delegate void ExceptionOccurred(Exception e);
		public delegate void UpdateAvailable(string newVersion, string downloadURL, string abstractText, string customText);
		public delegate void UpdateAvailableXmlDoc(XmlDocument xmlDoc);
		public delegate void UpdateUnavailable();
        

		// Events (4) 
        
        
		/// <summary>
		/// Event occurs only when new version is available, string returns new version number and url where its downloadable
		/// </summary>
		public event UpdateAvailable OnUpdateAvailable
		{
			// Synchronized accessors lock on this instance, so adding and removing handlers from
			// several threads does not lose subscriptions.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this._updateAvailable += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this._updateAvailable -= value; }
		}

		/// <summary>
		/// Event occurs only when new version is available, full version
		/// </summary>
		public event UpdateAvailableXmlDoc OnUpdateAvailableXmlDoc
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this._updateAvailableXmlDoc += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this._updateAvailableXmlDoc -= value; }
		}

		/// <summary>
		/// Event occurs when version installed is latest
		/// </summary>
		public event UpdateUnavailable OnUpdateUnavailable
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this._updateUnavailable += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this._updateUnavailable -= value; }
		}

		/// <summary>
		/// Exception occurred when downloading updated version info ... perhaps incorrect web url provided or no connection to internet
		/// </summary>
		public event ExceptionOccurred OnExceptionOccurred
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { this._exceptionOccurred += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { this._exceptionOccurred -= value; }
		}

		#endregion Delegates and Events 
		

		#region Constructors (6) 

		public WebVersionCheck()
		{}

		/// <summary>
		/// Constructor to check for new version, simple version check on installed version number
		/// </summary>
		/// <param name="url">url of file holding new version number, custom text/xhtml</param>
		/// <param name="installedVersion">Current version number installed, will check against</param>
		/// <param name="updateAvailableEvent">Event handler</param>
		public WebVersionCheck( string url, string installedVersion, UpdateAvailable updateAvailableEvent)
		{
			// The handler must be stored before Check starts the request, because the response
			// callback reads these fields when it completes.
			this._updateAvailable = updateAvailableEvent;
			this.Check( url, installedVersion );
		}


		/// <summary>
		/// Constructor to check for new version, with exception handling
		/// </summary>
		/// <param name="url">url of file holding new version number, custom text/xhtml</param>
		/// <param name="installedVersion">Current version number installed, will check against</param>
		/// <param name="updateAvailableEvent">Event handler</param>
		/// <param name="exceptionOccurredEvent">Exception handling</param>
		public WebVersionCheck( string url, string installedVersion, UpdateAvailable updateAvailableEvent, ExceptionOccurred exceptionOccurredEvent)
		{
			this._updateAvailable = updateAvailableEvent;
			this._exceptionOccurred = exceptionOccurredEvent;
			this.Check( url, installedVersion );
		}

		/// <summary>
		/// Constructor to check for new version, simple version check on installed version number
		/// </summary>
		/// <param name="url">url of file holding new version number, custom text/xhtml</param>
		/// <param name="installedVersion">Current version number installed, will check against</param>
		/// <param name="updateAvailableXmlDocEvent">Event handler, Complete XML version</param>
		public WebVersionCheck( string url, string installedVersion, UpdateAvailableXmlDoc updateAvailableXmlDocEvent)
		{
			this._updateAvailableXmlDoc = updateAvailableXmlDocEvent;
			this.Check( url, installedVersion );
		}


		/// <summary>
		/// Constructor to check for new version, with exception handling
		/// </summary>
		/// <param name="url">url of file holding new version number, custom text/xhtml</param>
		/// <param name="installedVersion">Current version number installed, will check against</param>
		/// <param name="updateAvailableXmlDocEvent">Event handler, Complete XML version</param>
		/// <param name="exceptionOccurredEvent">Exception handling</param>
		public WebVersionCheck( string url, string installedVersion, UpdateAvailableXmlDoc updateAvailableXmlDocEvent, ExceptionOccurred exceptionOccurredEvent)
		{
			this._updateAvailableXmlDoc = updateAvailableXmlDocEvent;
			this._exceptionOccurred = exceptionOccurredEvent;
			this.Check( url, installedVersion );
		}



		/// <summary>
		/// Constructor to check for new version, with exception and update not required handling
		/// </summary>
		/// <param name="url">url of file holding new version number, custom text/xhtml</param>
		/// <param name="installedVersion">Current version number installed, will check against</param>
		/// <param name="updateAvailableEvent">Event handler</param>
		/// <param name="exceptionOccurredEvent">Exception handling</param>
		/// <param name="updateUnavailableEvent">No update available event</param>
		public WebVersionCheck( string url, string installedVersion, UpdateAvailable updateAvailableEvent, ExceptionOccurred exceptionOccurredEvent, UpdateUnavailable updateUnavailableEvent)
		{
			this._updateAvailable = updateAvailableEvent;
			this._updateUnavailable = updateUnavailableEvent;
			this._exceptionOccurred = exceptionOccurredEvent;
			this.Check( url, installedVersion );
		}

		#endregion Constructors 


		#region Properties (5) 

		
		/// <summary>
		/// Custom xpath to get abstract
		/// </summary>
		public string XPathAbstractText
		{ 	
			get{ return this._xpathAbstract;} 	
			set{ this._xpathAbstract = value;}
		}


		/// <summary>
		/// Custom xpath to get custom
		/// </summary>
		public string XPathCustomText
		{ 	
			get{ return this._xpathCustom;} 	
			set{ this._xpathCustom = value;}
		}


		/// <summary>
		/// Gets the DownloadURL xpath, defaults to /webvercheck/@downloadURL, can be overidden
		/// </summary>
		public string XPathDownloadURL
		{ 	
			get{ return this._xpathDownloadURL;} 	
			set{ this._xpathDownloadURL = value;}
		}

		/// <summary>
		/// Gets the version xpath, defaults to /webvercheck/@version, can be overidden
		/// </summary>
		public string XPathVersion
		{ 	
			get{ return this._xpathVersion;} 	
			set{ this._xpathVersion = value;}
		}

		/// <summary>
		/// Gets the current version component version number.
		/// </summary>
		[Description( "Gets the component version number.")]
		public Version Version
		{
			get { 
				System.Diagnostics.FileVersionInfo fvi = System.Diagnostics.FileVersionInfo.GetVersionInfo( Assembly.GetExecutingAssembly().Location );
				return new Version(fvi.FileMajorPart, fvi.FileMinorPart, fvi.FileBuildPart);
			}

		}


		#endregion Properties 


		#region Methods (6) 



		/// <summary>
		/// Checks for new versions, fires events on new version avail or update not required
		/// </summary>
		/// <param name="url">url to download XML or XHTML format file containing version no</param>
		/// <param name="installedVersion">currently installed version</param>
		public void Check( string url, string installedVersion )
		{
			// An empty url or installedVersion throws synchronously, so a constructor that calls
			// Check will throw too. A null argument fails here with NullReferenceException.
			if ( url.Length == 0 )
			{
				throw new Exception("No url specified to download from");
			}

			if ( installedVersion.Length == 0 )
			{
				throw new Exception("No installedVersion specified to check against");
			}

			// Check returns as soon as the request is started. Only the empty-argument checks
			// above throw to the caller; anything later is reported through OnExceptionOccurred,
			// and is silently dropped if no handler is attached.
			HttpWebRequest myWebRequest = (HttpWebRequest) HttpWebRequest.Create(new Uri(url));
			RequestState myRequest = new RequestState(this,myWebRequest, installedVersion);

			myWebRequest.BeginGetResponse(new AsyncCallback(RespCallback),myRequest);

		}


		/// <summary>
		/// Gets results of XML check, raises events where applicable
		/// </summary>
		/// <param name="xmlText">XML or XHTML document</param>
		/// <param name="installedVersion">Currently installed version</param>
		protected internal void XmlCheck(string xmlText, string installedVersion)
		{
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, external DTDs and entities referenced by the downloaded file are
			// not fetched.
			xmlDocument.XmlResolver = null;

			
			try
			{
				xmlDocument.LoadXml(xmlText);
			}
			catch (Exception e)
			{
				this.XmlCheck(e);
				return;
			}

			
			bool bUpdateAvail = false;
			string abstractTxt = "";
			string customTxt = "";
			string newVersion = "";
			string downloadURL = "";


			// get new version number from xhtml file
			try
			{
				// SelectSingleNode returns null when the XPath matches nothing. The resulting
				// NullReferenceException is caught and reported with this message instead.
				newVersion = xmlDocument.SelectSingleNode(this.XPathVersion).InnerText;
			}
			catch
			{
				this.XmlCheck(new Exception("Unable to extract version number from file using XPath supplied"));
				return;
			}

			// check newer version avail
			try
			{
				bUpdateAvail = isUpdateAvailable(installedVersion, newVersion);
			}
			catch( Exception e)
			{
				this.XmlCheck(e);
				return;
			}
			
			if ( bUpdateAvail )
			{
				// update available ... gather other nicities
				if (this._updateAvailableXmlDoc != null)
					this._updateAvailableXmlDoc (xmlDocument);

				// abstract
				try
				{
					// A missing or unmatched node leaves the field as an empty string rather than
					// failing the whole check.
					abstractTxt = xmlDocument.SelectSingleNode(this.XPathAbstractText).InnerText;
				}
				catch
				{
					// ignore
				}

				// custom
				try
				{
					// The default path selects the root element, so InnerText joins all of its
					// text content.
					customTxt = xmlDocument.SelectSingleNode(this.XPathCustomText).InnerText;
				}
				catch
				{
					// ignore
				}

				//downloadURL
				try
				{
					downloadURL = xmlDocument.SelectSingleNode(this.XPathDownloadURL).InnerText;
				}
				catch
				{
					// ignore
				}

				// fire event
				if (this._updateAvailable != null)
					this._updateAvailable(newVersion, downloadURL, abstractTxt, customTxt );
			}
			else
			{
				// do update unavailable event
				if (this._updateUnavailable != null)
					this._updateUnavailable();
			}

		}

		/// <summary>
		/// Compares numeric dot-separated parts in order: major, minor, build, revision. A part is
		/// compared only when both strings have it. So "1.2.9" against "1.3" is true through the
		/// minor part. "1.2" against "1.2.5" is false, because the installed string has no build
		/// part. "1.9" against "2" is true because the major part is decided first.
		/// </summary>
		private bool isUpdateAvailable(string installedVersion, string remoteFileVersion)
		{
			// check it
			string[] installedVersions = installedVersion.Split( '.' );
			string[] remoteVersions = remoteFileVersion.Split( '.' );

			// get version numbers
			int loc_major_in=0, loc_major_out=0, loc_min_in=0, loc_min_out=0;
			int loc_build_in=0, loc_build_out=0, loc_rev_in=0, loc_rev_out=0;

			try
			{
				loc_major_in = int.Parse(installedVersions[0]);
				loc_major_out = int.Parse(remoteVersions[0]);
			}
			catch
			{
				throw new Exception("Invalid version number specified");
			}

			// major wins
			if ( loc_major_out > loc_major_in )
				return true;
			
			// check min
			if ( installedVersions.GetUpperBound(0) > 0 && remoteVersions.GetUpperBound(0) > 0 )
			{
				try
				{
					loc_min_in = int.Parse(installedVersions[1]);
					loc_min_out = int.Parse(remoteVersions[1]);
				}
                catch
				{
					throw new Exception("Invalid version number specified");
				}

				// mins wins
				if ( (loc_major_out == loc_major_in ) && (loc_min_out > loc_min_in))
					return true;
			}
			else
			{
				return false; //no more to compare
			}

			// check build
			if ( installedVersions.GetUpperBound(0) > 1 && remoteVersions.GetUpperBound(0) > 1 )
			{
				try
				{
					loc_build_in = int.Parse(installedVersions[2]);
					loc_build_out = int.Parse(remoteVersions[2]);
				}
				catch
				{
					throw new Exception("Invalid version number specified");
				}

				// build wins
				if ( (loc_major_out == loc_major_in ) && (loc_min_out == loc_min_in) && (loc_build_out > loc_build_in))
					return true;
			}
			else
			{
				return false; //no more to compare
			}

			// check rev
			if ( installedVersions.GetUpperBound(0) > 2 && remoteVersions.GetUpperBound(0) > 2 )
			{
				try
				{
					loc_rev_in = int.Parse(installedVersions[3]);
					loc_rev_out = int.Parse(remoteVersions[3]);
				}
				catch
				{
					throw new Exception("Invalid version number specified");
				}

				// rev wins
				if ( (loc_major_out == loc_major_in ) && (loc_min_out == loc_min_in) && (loc_build_out == loc_build_in) && (loc_rev_out > loc_rev_in))
					return true;
			}

			return false;
		}


		/// <summary>
		/// Throws exception generated by download, event if attached
		/// </summary>
		/// <param name="e">Exception generated</param>
		protected internal void XmlCheck(Exception e)
		{
			if ( this._exceptionOccurred != null )
			{
				// Only the message is passed on. The original exception type and stack trace are
				// not kept.
				this._exceptionOccurred(new Exception(e.Message));
			}
		}

		/// <summary>
		/// The callback is static, so the owning instance is reached through RequestState.Owner.
		/// </summary>
		private static void RespCallback(IAsyncResult asynchronousResult)
		{
			RequestState myRequestState = (RequestState)asynchronousResult.AsyncState;
			HttpWebRequest myHttpWebRequest = myRequestState.Request;

			try
			{
				// End the Asynchronous response.
				HttpWebResponse myHttpWebResponse =(HttpWebResponse)myHttpWebRequest.EndGetResponse(asynchronousResult);

				// Read the response into a Stream object.
				Stream responseStream = myHttpWebResponse.GetResponseStream();
				myRequestState.ResponseStream = responseStream;

				// Begin the reading
				responseStream.BeginRead(myRequestState.Buffer, 0, RequestState.BUFFER_SIZE, new AsyncCallback(ReadCallBack), myRequestState);
			}
			catch( Exception e)
			{
                // Connection, DNS and HTTP error-status failures from EndGetResponse all arrive
                // here and are reported through the owner's exception event; the response of an
                // HTTP error status is closed.
                WebException we = e as WebException;
                if (we != null && we.Response != null)
                    we.Response.Close();
                myRequestState.Owner.XmlCheck( e );
			}

			return;
		}

		private static void ReadCallBack(IAsyncResult asyncResult)
		{
			RequestState myRequestState = (RequestState)asyncResult.AsyncState;
			Stream responseStream = myRequestState.ResponseStream;
			try
			{
				int read = responseStream.EndRead( asyncResult );
				if(read > 0)
				{
					// The decoder is kept in RequestState so that a multi-byte UTF-8 character split
					// across two 1024-byte reads still decodes correctly. The bytes it carries from the
					// read before can yield more chars than this read has bytes, so the char buffer is
					// sized by the decoder.
					char[] charBuffer = new char[myRequestState.StreamDecode.GetCharCount(myRequestState.Buffer, 0, read)];
					int len = myRequestState.StreamDecode.GetChars(myRequestState.Buffer, 0, read, charBuffer, 0);
					String str = new String(charBuffer, 0, len);
					myRequestState.RequestData.Append(str);
					// Reads continue until EndRead returns 0, so the whole body is buffered before any
					// parsing takes place.
					responseStream.BeginRead(myRequestState.Buffer, 0, RequestState.BUFFER_SIZE, new AsyncCallback(ReadCallBack), myRequestState);
					return;
				}
				else
				{
					// A body of 0 or 1 characters raises no event at all, neither update, no-update
					// nor exception.
					if( myRequestState.RequestData.Length > 1 )
					{
						myRequestState.Owner.XmlCheck(myRequestState.RequestData.ToString(), myRequestState.InstalledVersion);
					}

					responseStream.Close();
				}
			}
			catch( Exception e)
			{
				// A connection that drops during the body, or an event handler that throws, is
				// reported through the owner's exception event.
				responseStream.Close();
				myRequestState.Owner.XmlCheck( e );
			}


			return;
		}


		#endregion Methods 


		/// <summary>
		/// Carries everything the static callbacks need across the asynchronous request and the
		/// chain of reads.
		/// </summary>
		private class RequestState
		{
			public const int BUFFER_SIZE = 1024;
			public string InstalledVersion;
			public StringBuilder RequestData;
			public byte[] Buffer;
			public HttpWebRequest Request;
			public Stream ResponseStream;
			public WebVersionCheck Owner;
			/// <summary>
			/// The stream is always decoded as UTF-8, whatever encoding the response declares.
			/// </summary>
			public Decoder StreamDecode = Encoding.UTF8.GetDecoder();

			public RequestState(WebVersionCheck owner, HttpWebRequest request, string installedVersion)
			{
				InstalledVersion = installedVersion;
				Owner = owner;
				Request = request;
				Buffer = new byte[BUFFER_SIZE];
				RequestData = new StringBuilder();
				ResponseStream = null;
			}
		}
	}


}
