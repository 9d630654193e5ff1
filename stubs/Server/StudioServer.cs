// Stand-in for the studio's HTTP server that EvdatorServer talks to (the portal and the gateway). A small HTTP
// server on 127.0.0.1 that answers the posted "xml" field: QueryServer with Gateway, PvP and Store addresses that
// lead back to it, and Login with a Status, an ID and an SK for the posted username. It also serves as the
// http_proxy of a run, so the game's own addresses reach it. Accounts last one run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;

public class StudioServer
{
    readonly TcpListener listener;
    readonly Dictionary<string, int> accounts = new Dictionary<string, int>();
    public int Port { get; private set; }

    public StudioServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Stop(); }

    void Serve()
    {
        while (true)
        {
            TcpClient client;
            try { client = listener.AcceptTcpClient(); }
            catch (SocketException) { return; }
            catch (ObjectDisposedException) { return; }
            ThreadPool.QueueUserWorkItem(_ => Handle(client));
        }
    }

    void Handle(TcpClient client)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine();
            int length = 0;
            string header;
            while (!string.IsNullOrEmpty(header = reader.ReadLine()))
                if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(header.Substring(15).Trim());
            char[] body = new char[length];
            for (int read = 0; read < length; ) read += reader.Read(body, read, length - read);
            string answer;
            int status = 200;
            try { answer = Answer(Field(new string(body), "xml")); }
            catch (Exception e) { status = 400; answer = "<Root><Error>" + SecurityElement(e.Message) + "</Error></Root>"; }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Bad Request") + "\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head), 0, head.Length);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    static string SecurityElement(string s) { return System.Security.SecurityElement.Escape(s); }

    static string Field(string form, string name)
    {
        foreach (string pair in form.Split('&'))
        {
            string[] kv = pair.Split(new[] { '=' }, 2);
            if (kv.Length == 2 && Uri.UnescapeDataString(kv[0].Replace('+', ' ')) == name)
                return Uri.UnescapeDataString(kv[1].Replace('+', ' '));
        }
        throw new InvalidDataException("no " + name + " field");
    }

    string Answer(string xml)
    {
        // QueryServer posts its XML escaped once more.
        if (xml.StartsWith("%3C", StringComparison.OrdinalIgnoreCase)) xml = Uri.UnescapeDataString(xml);
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(xml);
        string command = doc.SelectSingleNode("/Root/*/Command").InnerText;
        string self = "http://127.0.0.1:" + Port;
        if (command == "QueryServer")
            return "<Root><Server><Gateway>" + self + "/gateway.php</Gateway><PvP>" + self + "/pvp.php</PvP><Store>" + self + "/store.php</Store></Server></Root>";
        if (command == "Login")
        {
            string user = doc.SelectSingleNode("/Root/Player/Username").InnerText;
            int id;
            bool known;
            lock (accounts)
            {
                known = accounts.TryGetValue(user, out id);
                if (!known) accounts[user] = id = accounts.Count + 1;
            }
            string key = Convert.ToHexString(RandomNumberGenerator.GetBytes(8));
            return "<Root><Player><Status>" + (known ? "Exist" : "New") + "</Status><ID>" + id + "</ID><SK>" + key + "</SK><Username>"
                + SecurityElement(user) + "</Username></Player></Root>";
        }
        throw new InvalidDataException("unknown command " + command);
    }
}
