// Stand-in for the game's web back end (the php/ endpoints under phpLogin.phpPath): plain, data in memory.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public class GameServerHost
{
	class Account
	{
		public string Password;
		public int HonorPoints;
		public string CountryCode = "";
	}

	readonly int port;
	readonly string hash;
	readonly string basePath;
	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
	string lobbyText = "";
	Thread thread;

	public GameServerHost(int port, string hash = "YOUR_HASH_HERE", string title = "Racing")
	{
		this.port = port;
		this.hash = hash;
		basePath = "/games/" + title + "/php/";
		// "+" takes any Host: requests come through http_proxy with Host games.example
		listener.Prefixes.Add("http://+:" + port + "/");
	}

	public void Start()
	{
		listener.Start();
		thread = new Thread(Serve) { IsBackground = true };
		thread.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	// One request at a time, so the data needs no locks.
	void Serve()
	{
		while (true)
		{
			HttpListenerContext ctx;
			try { ctx = listener.GetContext(); }
			catch (Exception) { return; } // stopped
			try { Handle(ctx); }
			catch (Exception e) { Console.WriteLine("GameServer: " + e.Message); }
		}
	}

	void Handle(HttpListenerContext ctx)
	{
		string body;
		using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
			body = reader.ReadToEnd();
		NameValueCollection form = HttpUtility.ParseQueryString(body);
		string path = ctx.Request.Url.AbsolutePath;
		string endpoint = path.StartsWith(basePath) ? path.Substring(basePath.Length) : "";
		IPAddress caller = ctx.Request.RemoteEndPoint.Address;
		if (caller.IsIPv4MappedToIPv6) caller = caller.MapToIPv4();

		string answer = Answer(endpoint, form, caller.ToString());
		ctx.Response.StatusCode = answer == null ? 404 : 200;
		byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
		ctx.Response.ContentType = "text/plain; charset=utf-8";
		ctx.Response.ContentLength64 = bytes.Length;
		ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
		ctx.Response.Close();
	}

	string Answer(string endpoint, NameValueCollection form, string callerAddress)
	{
		// The hash is required where the client sends it; the others (getRank, playerSetCountryCode,
		// sendLobbyChat) are posted without one. A wrong one is refused everywhere.
		bool hashSent = form["hash"] != null;
		if (hashSent && form["hash"] != hash) return "dberror";
		bool hashNeeded = endpoint == "playerLogin2.php" || endpoint == "playerUpdate.php"
			|| (endpoint == "callback2.php" && form["callback"] == "getLobbyChat");
		if (hashNeeded && !hashSent) return "dberror";

		switch (endpoint)
		{
			case "playerLogin2.php": return Login(form["formLogin"] ?? "", form["formPassword"] ?? "", form["guiMode"], callerAddress);
			case "callback2.php":
				switch (form["callback"])
				{
					case "getLobbyChat": return lobbyText;
					case "sendLobbyChat":
						lobbyText += form["myMessagesTxt"] ?? "";
						return "success";
				}
				return null;
			case "getRank.php":
				Account ranked;
				if (!accounts.TryGetValue(form["loginName"] ?? "", out ranked)) return "0"; // not ranked
				return (1 + accounts.Values.Count(a => a.HonorPoints > ranked.HonorPoints)).ToString();
			case "playerSetCountryCode.php":
				Account located;
				if (!accounts.TryGetValue(form["login"] ?? "", out located)) return "noAccount";
				located.CountryCode = form["countryCode"] ?? "";
				return "success";
			case "playerUpdate.php":
				Account player;
				if (!accounts.TryGetValue(form["login"] ?? "", out player)) return "noAccount";
				int earned;
				if (!int.TryParse(form["honorPoints"], out earned)) return "dberror";
				player.HonorPoints += earned;
				return player.HonorPoints.ToString();
		}
		return null;
	}

	string Login(string login, string password, string guiMode, string callerAddress)
	{
		if (login.Length == 0 || password.Length == 0) return "missingLoginOrPass";
		if (login == "Guest" && password == "Guest") return callerAddress;
		Account account;
		bool exists = accounts.TryGetValue(login, out account);
		if (guiMode == "newAccount")
		{
			if (exists) return "accountAlreadyExists";
			accounts[login] = new Account { Password = password };
			return "createdAccount";
		}
		if (!exists)
		{
			IPAddress address;
			if (IPAddress.TryParse(login, out address) && address.ToString() == login)
			{
				accounts[login] = new Account { Password = password };
				return "createdIPAccount";
			}
			return "noAccount";
		}
		if (account.Password != password) return "wrongPassword";
		return login + "~" + account.HonorPoints; // nickname~honorPoints (the nickname is the login)
	}
}

static class Program
{
	static void Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.WriteLine("usage: GameServer PORT [HASH] [TITLE]");
			return;
		}
		int port = int.Parse(args[0]);
		string hash = args.Length > 1 ? args[1] : "YOUR_HASH_HERE";
		string title = args.Length > 2 ? args[2] : "Racing";
		new GameServerHost(port, hash, title).Start();
		Console.WriteLine("GameServer stand-in listening on http://127.0.0.1:" + port + "/games/" + title + "/php/ (any Host)");
		Thread.Sleep(Timeout.Infinite); // runs until killed (stdin may be closed when run in the background)
	}
}
