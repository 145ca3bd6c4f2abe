// Microsoft SQL Server 的替身（stand-in），只供开发与测试使用：它不是 SQL Server。
// A stand-in for Microsoft SQL Server, for development and tests only.
//
// 在 127.0.0.1:<port> 上讲 System.Data.SqlClient（Mono 的托管实现）所需的那部分 TDS 7.4：
// PRELOGIN（回答不支持加密，所以没有 TLS）、LOGIN7（不查用户名和密码）、SQL 批处理、
// 存储过程的 RPC 调用（输入/输出参数、结果集）。
// LEAMS 的表在 SQLite 内存库中，每次启动都是新的：由 schema.sql 建表，由命令行给出的数据文件
// （INSERT 语句）装入数据；存储过程写在 procedures.sql 中（SQLite SQL，约定见该文件开头）。
// 批处理和 sp_executesql 的 SQL 文本也直接交给 SQLite 执行。
//
// 用法: mono SqlServerStandIn.exe <port> <data file>
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Leams.Stubs.SqlServer
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: SqlServerStandIn.exe <port> <data file>");
                Environment.Exit(2);
            }
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            Database db = new Database(Path.Combine(dir, "schema.sql"), Path.Combine(dir, "procedures.sql"), args[1]);

            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on " + listener.LocalEndpoint);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread thread = new Thread(new TdsSession(client, db).Run);
                thread.IsBackground = true;
                thread.Start();
            }
        }
    }
}
