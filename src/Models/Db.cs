/*
 * Runs SQL through the provider named in the Tickets connection string. Every result set comes
 * back as a list of rows, each row a dictionary from column name to value.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;

namespace Tickets.Models
{
    public static class Db
    {
        public static List<List<Dictionary<string, object>>> Query(string sql, params object[] args)
        {
            var setting = ConfigurationManager.ConnectionStrings["Tickets"];
            var sets = new List<List<Dictionary<string, object>>>();
            // Each call opens its own connection, which is disposed after the reader finishes.
            using (var connection = DbProviderFactories.GetFactory(setting.ProviderName).CreateConnection())
            {
                connection.ConnectionString = setting.ConnectionString;
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = sql;
                // Arguments bind by position to @0, @1 and so on, and null becomes DBNull.
                for (int i = 0; i < args.Length; i++)
                {
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = "@" + i;
                    parameter.Value = args[i] ?? DBNull.Value;
                    command.Parameters.Add(parameter);
                }
                using (var reader = command.ExecuteReader())
                {
                    // The do-while adds one list per result set, even a set with no rows, so
                    // callers can index sets by statement order.
                    do
                    {
                        var rows = new List<Dictionary<string, object>>();
                        while (reader.Read())
                        {
                            var row = new Dictionary<string, object>();
                            for (int i = 0; i < reader.FieldCount; i++)
                            {
                                // A repeated column name overwrites the earlier value in the same
                                // row.
                                row[reader.GetName(i)] = reader.GetValue(i);
                            }
                            rows.Add(row);
                        }
                        sets.Add(rows);
                    }
                    while (reader.NextResult());
                }
            }
            return sets;
        }
    }
}
