// Small replacement for the EnterpriseDT FTP client (EnterpriseDT.Net.Ftp), which is not to be had here: the members SymeZa's
// UpdateSource_FTP calls, handing the work on to the FluentFTP package. Connect() prepares the connection, Login() opens it
// (FluentFTP connects and logs in in one step).
using System;
using System.IO;
using System.Linq;
using System.Net;
using FluentFTP;

namespace EnterpriseDT.Net.Ftp
{
	public enum FTPConnectMode { ACTIVE, PASV }

	public enum FTPTransferType { ASCII, BINARY }

	public class FTPFile
	{
		public string Name { get; internal set; }
		/// <summary>Remote path of the entry, relative like the folder it was listed from.</summary>
		public string Path { get; internal set; }
		public bool Dir { get; internal set; }
		public DateTime LastModified { get; internal set; }
	}

	public class FTPClient
	{
		private FtpClient client;

		public string RemoteHost { get; set; }
		public int ControlPort { get; set; } = 21;
		public bool CloseStreamsAfterTransfer { get; set; } = true;
		/// <summary>Timeout in milliseconds.</summary>
		public int Timeout { get; set; }

		public bool Connected { get { return client != null && client.IsConnected; } }

		public FTPConnectMode ConnectMode
		{
			set { client.Config.DataConnectionType = value == FTPConnectMode.PASV ? FtpDataConnectionType.PASV : FtpDataConnectionType.PORT; }
		}

		public FTPTransferType TransferType
		{
			set { client.Config.DownloadDataType = value == FTPTransferType.BINARY ? FtpDataType.Binary : FtpDataType.ASCII; }
		}

		public void Connect()
		{
			client = new FtpClient(RemoteHost, ControlPort);
			if (Timeout > 0)
			{
				client.Config.ConnectTimeout = Timeout;
				client.Config.ReadTimeout = Timeout;
				client.Config.DataConnectionConnectTimeout = Timeout;
				client.Config.DataConnectionReadTimeout = Timeout;
			}
		}

		public void Login(string user, string password)
		{
			client.Credentials = new NetworkCredential(user, password);
			client.Connect();
		}

		public void Get(Stream destStream, string remoteFile)
		{
			if (!client.DownloadStream(destStream, remoteFile))
				throw new IOException("Could not download '" + remoteFile + "'.");
			if (CloseStreamsAfterTransfer)
				destStream.Close();
		}

		public void Get(string localPath, string remoteFile)
		{
			if (client.DownloadFile(localPath, remoteFile) == FtpStatus.Failed)
				throw new IOException("Could not download '" + remoteFile + "'.");
		}

		public FTPFile[] DirDetails(string dirname)
		{
			return client.GetListing(dirname).Select(item => new FTPFile
			{
				Name = item.Name,
				Path = dirname + "/" + item.Name,
				Dir = item.Type == FtpObjectType.Directory,
				LastModified = item.Modified
			}).ToArray();
		}

		public void Quit()
		{
			client.Disconnect();
		}
	}
}
