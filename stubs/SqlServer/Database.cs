/*
 * Every table lives in a SQLite in-memory database that is rebuilt from the schema and data
 * scripts each time the object is built, so unlike SQL Server no data outlives the process. Stored
 * procedures are kept as lists of SQLite statements taken from the procedures file.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Leams.Stubs.SqlServer
{
    /// <summary>
    /// 一条语句的结果：列名、列类型与各行；不返回行的语句只有受影响的行数
    /// </summary>
    class ResultSet
    {
        public int RecordsAffected;
        public string[] Names;
        public Type[] Types;
        public List<object[]> Rows = new List<object[]>();
    }

    /// <summary>
    /// SQLite 内存库中的 LEAMS 表，以及写成 SQLite SQL 的存储过程
    /// </summary>
    class Database
    {
        private SQLiteConnection _connection;
        private Dictionary<string, List<string>> _procedures = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public Database(string schemaFile, string proceduresFile, string dataFile)
        {
            _connection = new SQLiteConnection("Data Source=:memory:");
            _connection.Open();
            foreach (string file in new string[] { schemaFile, dataFile })
            {
                using (SQLiteCommand cmd = new SQLiteCommand(File.ReadAllText(file), _connection))
                {
                    cmd.ExecuteNonQuery();
                }
            }

            // 每个存储过程以一行 "PROCEDURE 名称" 开始，到下一个这样的行为止
            string name = null;
            StringBuilder body = new StringBuilder();
            foreach (string line in File.ReadAllLines(proceduresFile))
            {
                if (line.StartsWith("PROCEDURE "))
                {
                    AddProcedure(name, body);
                    name = line.Substring(10).Trim();
                }
                else
                {
                    body.AppendLine(line);
                }
            }
            AddProcedure(name, body);
        }

        private void AddProcedure(string name, StringBuilder body)
        {
            if (name != null)
            {
                _procedures[name] = Split(body.ToString());
            }
            body.Clear();
        }

        /// <summary>
        /// 存储过程的语句；没有这个存储过程时为 null
        /// </summary>
        public List<string> Procedure(string name)
        {
            List<string> statements;
            return _procedures.TryGetValue(name, out statements) ? statements : null;
        }

        /// <summary>
        /// 按不在引号、方括号或注释中的 ';' 拆分 SQL 文本，去掉 "--" 注释
        /// </summary>
        public static List<string> Split(string text)
        {
            List<string> statements = new List<string>();
            StringBuilder sb = new StringBuilder();
            char end = '\0';
            for (int i = 0; i <= text.Length; i++)
            {
                char c = (i < text.Length) ? text[i] : '\0';
                if (c == '\0' || (c == ';' && end == '\0'))
                {
                    if (sb.ToString().Trim().Length > 0)
                    {
                        statements.Add(sb.ToString().Trim());
                    }
                    sb.Clear();
                    continue;
                }
                if (end == '\n' && c != '\n')
                {
                    continue;
                }
                if (end != '\0')
                {
                    end = (c == end) ? '\0' : end;
                }
                else if (c == '\'' || c == '"' || c == '[')
                {
                    end = (c == '[') ? ']' : c;
                }
                else if (c == '-' && i + 1 < text.Length && text[i + 1] == '-')
                {
                    end = '\n';
                    continue;
                }
                sb.Append(c);
            }
            return statements;
        }

        /// <summary>
        /// 依次执行语句，参数按名绑定（@名称，不分大小写）。列名全以 '@' 开头的 SELECT 把第一行赋给这些参数
        /// （没有行时不变），而不返回结果集；其后的语句读到的是新值。返回各语句的结果。
        /// </summary>
        public List<ResultSet> Execute(List<string> statements, Dictionary<string, object> parameters)
        {
            List<ResultSet> results = new List<ResultSet>();
            lock (_connection)
            {
                foreach (string sql in statements)
                {
                    using (SQLiteCommand cmd = new SQLiteCommand(sql, _connection))
                    {
                        // 按语句中写的名称绑定（SQL Server 的参数名不分大小写）
                        foreach (Match m in Regex.Matches(sql, @"@\w+"))
                        {
                            object value;
                            if (parameters.TryGetValue(m.Value, out value) && !cmd.Parameters.Contains(m.Value))
                            {
                                cmd.Parameters.AddWithValue(m.Value, ToSQLite(value));
                            }
                        }
                        using (SQLiteDataReader reader = cmd.ExecuteReader())
                        {
                            ResultSet rs = new ResultSet();
                            if (reader.FieldCount == 0)
                            {
                                rs.RecordsAffected = reader.RecordsAffected;
                                results.Add(rs);
                                continue;
                            }
                            rs.Names = new string[reader.FieldCount];
                            rs.Types = new Type[reader.FieldCount];
                            bool assigns = true;
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                rs.Names[i] = reader.GetName(i);
                                rs.Types[i] = reader.GetFieldType(i);
                                assigns &= rs.Names[i].StartsWith("@");
                            }
                            while (reader.Read())
                            {
                                object[] row = new object[reader.FieldCount];
                                reader.GetValues(row);
                                rs.Rows.Add(row);
                            }
                            if (!assigns)
                            {
                                results.Add(rs);
                            }
                            else if (rs.Rows.Count > 0)
                            {
                                for (int i = 0; i < rs.Names.Length; i++)
                                {
                                    // The first row's values are used here, whereas SQL Server
                                    // leaves a variable that a multi-row SELECT assigns holding
                                    // the value from the last row.
                                    parameters[rs.Names[i]] = rs.Rows[0][i];
                                }
                            }
                        }
                    }
                }
            }
            return results;
        }

        // GUID 存为小写文本，bit 存为 0/1，日期存为 SQLite datetime() 的文本
        private static object ToSQLite(object value)
        {
            if (value == null)
                return DBNull.Value;
            if (value is bool)
                return (bool)value ? 1 : 0;
            if (value is Guid)
                return value.ToString();
            if (value is DateTime)
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss");
            return value;
        }
    }
}
