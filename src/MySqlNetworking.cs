/*
 * Wraps one MySqlConnection with connect, query, command and disconnect calls, recording progress
 * and errors as text on the public messages stack, newest on top. setConnectionParameters must run
 * before connect, and query and command use whatever connection connect opened. MySqlException is
 * caught and turned into messages and return values; other exceptions are not caught. disconnect
 * and isConnectionAlive set the connection to null once it is closed or lost.
 */
using System.Collections.Generic;
using System.Linq;
using MySql.Data;
using MySql.Data.MySqlClient;

namespace Spoids
{
    class MySqlNetworking
    {
        private string username;
        private string password;
        private string server;
        private string database;
        private bool parametersSet;

        private MySqlConnection connection;

        /// <summary>
        /// Because this is a Stack, Pop returns the latest status first; nothing here removes
        /// entries.
        /// </summary>
        public Stack<string> messages;

        public MySqlNetworking()
        {
            parametersSet = false;
            messages = new Stack<string>(100);
        }

        public void setConnectionParameters(string user, string pass, string ip, string db)
        {
            username = user;
            password = pass;
            server = ip;
            database = db;

            parametersSet = true;
            messages.Push("Wating to open connection.");
        }

        public bool connect()
        {
            if (parametersSet == false)
            {
                messages.Push("Connection parameters not set. Call setConnectionParameters() first.");
                return false;
            }

            messages.Push("Connecting . . .");

            try
            {
                MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
                builder.Server = server;
                builder.Database = database;
                // With PersistSecurityInfo false, the password is not kept in the connection's
                // ConnectionString once the connection is open.
                builder.PersistSecurityInfo = false;
                builder.UserID = username;
                builder.Password = password;
                connection = new MySqlConnection(builder.ConnectionString);
                connection.Open();
            }
            catch (MySqlException ex)
            {
                // The error text is pushed first, so the failure note sits above it on the stack.
                messages.Push(ex.Message.ToString());
                messages.Push("Connection attempt failed.");
            }

            // The result comes from the connection state, not from whether an exception was
            // caught.
            if (connection.State == System.Data.ConnectionState.Open)
            {
                messages.Push("Connection established with server.");
                return true;
            }

            return false;
        }

        public List<List<string>> query(string q)
        {
            messages.Push("Sending Query . . .");
            List<List<string>> output = new List<List<string>>();

            try
            {
                MySqlCommand command = new MySqlCommand(q, connection);
                // Disposed when the block ends, so a failed read does not leave the connection busy.
                using MySqlDataReader reader = command.ExecuteReader();

                //the reader object itself is like the query result.
                //reader.Read() reads a single row from the query result, and from that you can pull out specific fields
                //by their index number. Every time you call Read(), it will read the next row
                //until there are none left.
                while (reader.Read())
                {
                    // Each row becomes a list of its fields as strings in column order, so
                    // output[r][c] is column c of row r.
                    output.Add(new List<string>());
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        output[output.Count - 1].Add(reader[i].ToString());
                    }
                }

                reader.Close();
            }
            catch (MySqlException ex)
            {
                messages.Push(ex.Message.ToString());
                // On a MySqlException the rows read before the error are still returned, so an
                // empty list can mean either no rows or an early failure.
                return output;
            }

            // Pushed only when the query ran; a failed one returns after logging its error.
            messages.Push("Query sent successfully.");
            return output;
        }

        public bool command(string c)
        {
            messages.Push("Sending command . . .");

            try
            {
                MySqlCommand command = new MySqlCommand(c, connection);
                // The affected row count is discarded; true means only that no MySqlException was
                // thrown.
                command.ExecuteNonQuery();
            }
            catch (MySqlException ex)
            {
                messages.Push(ex.Message.ToString());
                return false;
            }

            messages.Push("Command sent successfully.");
            return true;
        }

        public bool disconnect()
        {
            if (connection == null || connection.State == System.Data.ConnectionState.Closed)
            {
                messages.Push("No open connection. Connection is null or closed.");
                return false;
            }

            messages.Push("Closing connection . . .");

            try
            {
                // Close runs before Dispose. Success is then judged by State being Closed, which
                // also clears the field so later calls see no connection.
                connection.Close();
                connection.Dispose();
            }
            catch (MySqlException ex)
            {
                messages.Push(ex.Message.ToString());
            }

            if (connection.State == System.Data.ConnectionState.Closed)
            {
                connection = null;
                messages.Push("Connection closed.");
                return true;
            }

            return false;
        }

        public bool isConnectionAlive()
        {
            if (connection == null || connection.State == System.Data.ConnectionState.Closed)
            {
                return false;
            }

            // Ping asks the server. A failed ping drops the reference without closing it, so the
            // next call reports no connection.
            if (connection.Ping() == false)
            {
                messages.Push("Connection lost or remotely terminated.");
                connection = null;
                return false;
            }

            return true;
        }
    }
}
