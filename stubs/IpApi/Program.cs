// Replacement for the IP country lookup service: `IpApi PORT ADDRESS=COUNTRY...` listens on 127.0.0.1:PORT
// and answers every GET, asked directly or through a proxy, in the plain line form that FBManager reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

public static class IpApi
{
    public static void Main(string[] args)
    {
        Dictionary<string, string> countries = new Dictionary<string, string>();
        for (int i = 1; i < args.Length; i++) countries[args[i].Split('=')[0]] = args[i].Split('=')[1];
        Start(int.Parse(args[0]), countries);
        Console.WriteLine("IP lookup listening on 127.0.0.1:" + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Starts the listener (port 0: any free one); the table of address to country is read at each request.</summary>
    public static TcpListener Start(int port, Dictionary<string, string> countries)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Answer(client, countries));
            }
        });
        return listener;
    }

    static void Answer(TcpClient client, Dictionary<string, string> countries)
    {
        using (client)
        {
            NetworkStream stream = client.GetStream();
            StreamReader reader = new StreamReader(stream);
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            string address = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
            string body;
            lock (countries) body = countries.TryGetValue(address, out string country) ? $"success\n{country}\n{address}\n" : $"fail\nnot found\n{address}\n";
            byte[] content = Encoding.UTF8.GetBytes(body);
            stream.Write(Encoding.ASCII.GetBytes($"HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: {content.Length}\r\nConnection: close\r\n\r\n"));
            stream.Write(content);
        }
    }
}
