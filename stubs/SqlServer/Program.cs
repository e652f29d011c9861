// Stands in for SQL Server: listens for TDS on 127.0.0.1:<port> and keeps each database in <dataDir>/<name>.db (SQLite).
//   dotnet SqlServer.dll <port> <dataDir> [<DbName>=<script.sql>[,<script.sql>...]] ...
// A database named with scripts that has no file yet is created by running its scripts (batches split on GO lines).
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using SqlServer;

if (args.Length < 2) { Console.Error.WriteLine("usage: SqlServer <port> <dataDir> [<DbName>=<script.sql>[,<script.sql>...]] ..."); return 2; }
var dataDir = Path.GetFullPath(args[1]);
Directory.CreateDirectory(dataDir);
foreach (var spec in args.Skip(2))
{
    var (name, scripts) = (spec[..spec.IndexOf('=')], spec[(spec.IndexOf('=') + 1)..].Split(',', StringSplitOptions.RemoveEmptyEntries));
    if (Session.Exists(dataDir, name)) continue;
    using var s = new Session(dataDir, name);
    foreach (var script in scripts)
        foreach (var batch in Regex.Split(File.ReadAllText(script), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            if (batch.Trim().Length > 0) { s.Batch(batch); s.Out.Take(); }
}
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
Console.WriteLine("ready");
while (true)
{
    var client = listener.AcceptTcpClient();
    client.NoDelay = true;
    new Thread(() => new Connection(new BufferedStream(client.GetStream()), dataDir).Serve()) { IsBackground = true }.Start();
}
