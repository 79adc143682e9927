/*
 * Wraps a Firebird data reader as a forward-only sequence of rows, each row a Hashtable keyed by
 * column name. The constructor takes the caller's lock object and holds it, opens the connection
 * when autoconnect is set, and runs the command. Close must later be called on the same thread,
 * because it releases that lock and closes a connection opened here.
 */
using System;
using System.Data;
using System.Collections;

using FirebirdSql.Data.FirebirdClient;
using EvreMex.Plugin;

namespace EvreMex.Database
{
	public class FbResult : IFbResult, IEnumerable, IEnumerator
	{
		private object lockobj;
		private FbCommand command;
		private FbDataReader reader;
		private bool autoconnect;

		private void Initialize(FbCommand command, object lockobj, bool autoconnect)
		{
			this.lockobj = lockobj;
			this.command = command;
			System.Threading.Monitor.Enter(lockobj);

			this.autoconnect = autoconnect;
			if(autoconnect)
			{
				command.Connection.Open();
			}
			reader = command.ExecuteReader();
		}
		public FbResult(FbCommand command, object lockobj, bool autoconnect)
		{
			Initialize(command, lockobj, autoconnect);
		}
		public Hashtable DataTypeName
		{
			get
			{
				Hashtable h = new Hashtable();
				for (int i = 0; i < reader.FieldCount; i++)
				{
					h[reader.GetName(i)] = reader.GetDataTypeName(i);
				}
				return h;
			}
		}
		public int FieldCount
		{
			get
			{
				return reader.FieldCount;
			}
		}

		public object Current
		{
			get
			{
				Hashtable h = new Hashtable();
				for (int i = 0; i < reader.FieldCount; i++)
				{
					// DBNull becomes null, and a repeated column name keeps the value of the last
					// such column.
					h[reader.GetName(i)] = reader.IsDBNull(i)?null:reader.GetValue(i);
				}
				return h;
			}
		}

		public bool MoveNext()
		{
			return reader.Read();
		}
		public void Reset()
		{
			throw new NotSupportedException();
		}
		public void Close()
		{
			if (command.Connection != null && this.autoconnect)
			{
				command.Connection.Close();
			}
			System.Threading.Monitor.Exit(this.lockobj);
		}


		/// <summary>
		/// Returns itself and Reset throws, so the rows can be enumerated only once.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			return this;
		}
	}
}
