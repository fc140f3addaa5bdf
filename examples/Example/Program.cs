// Connects to the server named by the first argument (else ZK_SERVER, else 127.0.0.1:2181), makes a
// node and an ephemeral child, reads them back, changes the data and deletes both again.
using System;
using System.Collections.Generic;
using System.Text;
using Org.Apache.Zookeeper.Data;
using ZooKeeperNet;

string server = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("ZK_SERVER") ?? "127.0.0.1:2181";
var openAcl = new List<ACL> { new ACL(31, new Id("world", "anyone")) };
using var zk = new ZooKeeper(server, TimeSpan.FromSeconds(10), null);

string path = zk.Create("/example-", Encoding.UTF8.GetBytes("hello"), openAcl, CreateMode.PersistentSequential);
Console.WriteLine($"created {path}");
Console.WriteLine($"created {await zk.CreateAsync(path + "/child", null, openAcl, CreateMode.Ephemeral)}");
var stat = new Stat();
Console.WriteLine($"data of {path}: {Encoding.UTF8.GetString(zk.GetData(path, false, stat))} (version {stat.Version})");
stat = zk.SetData(path, Encoding.UTF8.GetBytes("world"), stat.Version);
Console.WriteLine($"set data of {path}: now version {stat.Version}");
Console.WriteLine($"children of {path}: {string.Join(", ", zk.GetChildren(path, false))}");
Console.WriteLine($"ephemeral nodes: {string.Join(", ", zk.GetEphemerals(path))}");
Console.WriteLine($"who am I: {string.Join(", ", zk.WhoAmI())}");
zk.Delete(path + "/child");
zk.Delete(path, stat.Version);
Console.WriteLine($"deleted; {path} exists: {zk.Exists(path, false) != null}");
