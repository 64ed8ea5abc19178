// Stand-in for the game's ranking server. It answers the title screen's GET, received as an HTTP
// proxy receives it, with the player's place among all ids it has seen for levels, missions and
// stars. The figures are kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Web;

namespace RankingServer
{
	public static class Program
	{
		private static readonly string[] Figures = { "levels", "missions", "coins" };
		private static readonly Dictionary<string, int[]> _seen = new Dictionary<string, int[]>();

		public static void Main(string[] args)
		{
			var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
			listener.Start();
			Console.WriteLine("ranking server on 127.0.0.1:" + args[0]);
			Serve(listener);
		}

		/// <summary>
		/// Answers one request at a time until the listener stops.
		/// </summary>
		public static void Serve(TcpListener listener)
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (SocketException)
				{
					return;
				}
				using (client)
				{
					Answer(client.GetStream());
				}
			}
		}

		private static void Answer(Stream stream)
		{
			var reader = new StreamReader(stream);
			var writer = new StreamWriter(stream) { NewLine = "\r\n" };
			string status = "200 OK", body;
			try
			{
				var target = reader.ReadLine().Split(' ')[1];
				while (!string.IsNullOrEmpty(reader.ReadLine())) { }
				var query = HttpUtility.ParseQueryString(new Uri(target).Query);
				body = Rankings(query["id"], Figures.Select(f => int.Parse(query[f])).ToArray());
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException || e is NullReferenceException)
			{
				status = "400 Bad Request";
				body = e.Message;
			}
			writer.WriteLine("HTTP/1.1 " + status);
			writer.WriteLine("Content-Type: text/xml; charset=utf-8");
			writer.WriteLine("Content-Length: " + Encoding.UTF8.GetByteCount(body));
			writer.WriteLine("Connection: close");
			writer.WriteLine();
			writer.Write(body);
			writer.Flush();
		}

		/// <summary>
		/// Each rank is 1 + the number of ids with a higher figure.
		/// </summary>
		private static string Rankings(string id, int[] figures)
		{
			if (string.IsNullOrEmpty(id)) throw new ArgumentException("no id");
			_seen[id] = figures;
			return "<rankings>" + string.Concat(Figures.Select((f, i) => "<" + f + ">" + (1 + _seen.Values.Count(s => s[i] > figures[i])) + "</" + f + ">")) + "</rankings>";
		}
	}
}
