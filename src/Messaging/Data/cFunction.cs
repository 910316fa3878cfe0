/*
 * Gives PHP scripts one helper class for four jobs: posting form data over HTTP with cURL,
 * building MySQL INSERT, UPDATE, DELETE and SELECT statements from associative arrays, writing
 * outbox rows and marking rows on SQL Server, and cleaning strings. __PopulateTypeDesc registers
 * each method by name with a static stub. A call from PHP reaches the stub, which reads its
 * arguments from the PhpStack, pops the frame and forwards them to the virtual instance overload
 * of the same name. The MySQL helpers run on the runtime's default link and echo the server error
 * when a query fails. The SQL Server helpers take the connection resource as an argument and
 * qualify table names with the SQL_DATABASE constant. insertoutbox and filter_data both quote text
 * through mssql_escape.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using PHP.Core;
using PHP.Core.Reflection;
using PHP.Library;
using PHP.Library.Data;
using PHP.Library.Curl;


namespace Messaging.Data
{
    #region PHP Classes

    /// <summary>
    /// PHP class <c>cFunction</c>.
    /// </summary>
    [Serializable()]
	[ImplementsType]
    public class cFunction : PHP.Core.PhpObject
    {
        #region Runtime Fields and Properties

        /// <summary>
        /// Type descriptor shared by all instances. The constructor assigns it, and the runtime
        /// uses it to resolve the methods registered in __PopulateTypeDesc.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        new public static readonly PhpTypeDesc/*!*/ TypeDesc = PhpTypeDesc.Create(typeof(cFunction).TypeHandle);

        #endregion

        #region Singleton: Constructor, __PopulateTypeDesc, __GetTypeDesc, __Init

		/// <summary>
		/// Runs from every constructor, including the deserialization one, but the class has no
		/// static fields, so it does nothing.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void __InitializeStaticFields(ScriptContext/*!*/ context)
		{
			
		}

		/// <summary>
		/// Main constructor. The other two public paths (script-level construction and
		/// deserialization) either chain to it or repeat its static-field step.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
        public cFunction(ScriptContext/*!*/ context, bool newInstance)
            : base(context, newInstance)
        {
        
            // Sets the descriptor only when the object is exactly cFunction, so a derived class
            // keeps the descriptor its own base call assigned.
            if (this.GetType() == typeof(cFunction)) this.typeDesc = TypeDesc;

			// Per-instance initialization runs before static initialization. Both are currently
			// empty, so the order matters only if one of them gains code.
			__ClrInit__(context);
			__InitializeStaticFields(context);
        }

        /// <summary>
        /// Constructor used when a script creates the object. It chains to the main constructor and
        /// then drops the current frame from the script stack, which the static stubs also do once
        /// they have read their arguments.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public cFunction(ScriptContext/*!*/ context, DTypeDesc caller)
            : this(context, true)
        {
            // Removes the frame the runtime pushed for this call, so the stack stays balanced even
            // though no arguments are read.
            context.Stack.RemoveFrame();
        }

        /// <summary>
        /// Deserialization path. Instance state comes back through the base class, and static
        /// initialization reruns against whichever script context is current on this thread.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected cFunction(System.Runtime.Serialization.SerializationInfo/*!*/ info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
			// Uses ScriptContext.CurrentContext because deserialization has no context parameter
			// to pass on.
			__InitializeStaticFields(ScriptContext.CurrentContext);
        }

		/// <summary>
		/// Empty per-instance hook called only from the main constructor.
		/// </summary>
		private void __ClrInit__(ScriptContext/*!*/ context)
		{
			
		}

        /// <summary>
        /// Maps each PHP-visible method name to its static stub. A method left out here cannot be
        /// called from scripts by name, even though the C# method still exists.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private static void __PopulateTypeDesc(PhpTypeDesc/*!*/ type)
        {
                    
            // The twelve registrations below are all public. Each name must match the stub's
            // CalleeName so warnings report the right function.
            type.AddMethod("curl_post", PhpMemberAttributes.Public, new RoutineDelegate(curl_post));
            type.AddMethod("stripslashes_r", PhpMemberAttributes.Public, new RoutineDelegate(stripslashes_r));
            type.AddMethod("selesaidiproses", PhpMemberAttributes.Public, new RoutineDelegate(selesaidiproses));
            type.AddMethod("insert_db", PhpMemberAttributes.Public, new RoutineDelegate(insert_db));
            type.AddMethod("update_db", PhpMemberAttributes.Public, new RoutineDelegate(update_db));
            type.AddMethod("update_db_num", PhpMemberAttributes.Public, new RoutineDelegate(update_db_num));
            type.AddMethod("delete_data", PhpMemberAttributes.Public, new RoutineDelegate(delete_data));
            type.AddMethod("get_data", PhpMemberAttributes.Public, new RoutineDelegate(get_data));
            type.AddMethod("get_data_single", PhpMemberAttributes.Public, new RoutineDelegate(get_data_single));
            type.AddMethod("insertoutbox", PhpMemberAttributes.Public, new RoutineDelegate(insertoutbox));
            type.AddMethod("mssql_escape", PhpMemberAttributes.Public, new RoutineDelegate(mssql_escape));
            type.AddMethod("filter_data", PhpMemberAttributes.Public, new RoutineDelegate(filter_data));
        }
        #endregion

        #region curl_post

		/// <summary>
		/// Stub for curl_post(url, data). Argument indexes are 1-based, so index 1 is the first PHP
		/// argument.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object curl_post(object instance, PhpStack/*!*/ stack)
        {
            // Sets the name the runtime uses when it reports warnings raised during this call.
            stack.CalleeName = "curl_post";
            object url = stack.PeekValue(1);
            object data = stack.PeekValue(2);
            // The frame is removed only after both values are read, because PeekValue reads from
            // the frame being removed.
            stack.RemoveFrame();
            return ((cFunction)instance).curl_post(stack.Context, url, data);
        }

		/// <summary>
		/// Sends data as a POST body to url and returns the response body as a string. If cURL
		/// reports an error number above zero, it returns a formatted error string instead. A
		/// caller therefore always gets a string-like value and has to inspect its text to tell
		/// success from failure.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual object curl_post(ScriptContext/*!*/context,object url,object data)
        {
			// Copies follow PHP by-value semantics, so nothing done inside the method alters the
			// caller's variables.
			url = PhpVariable.Copy(url, CopyReason.PassedByCopy);
			data = PhpVariable.Copy(data, CopyReason.PassedByCopy);

			// Every option call below is wrapped the same way. A handle that is neither a resource
			// nor null raises an implicit-cast warning for that call instead of configuring
			// anything.
			object chandle = Curl.Init();
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) Curl.SetOpt(tmp, CurlOption.CURLOPT_URL, url); else PhpException.InvalidImplicitCast(chandle, "resource", "curl_setopt");}
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) Curl.SetOpt(tmp, CurlOption.CURLOPT_POST, 1); else PhpException.InvalidImplicitCast(chandle, "resource", "curl_setopt");}
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) Curl.SetOpt(tmp, CurlOption.CURLOPT_POSTFIELDS, data); else PhpException.InvalidImplicitCast(chandle, "resource", "curl_setopt");}
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) Curl.SetOpt(tmp, CurlOption.CURLOPT_HEADER, 0); else PhpException.InvalidImplicitCast(chandle, "resource", "curl_setopt");}
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) Curl.SetOpt(tmp, CurlOption.CURLOPT_TIMEOUT, 30); else PhpException.InvalidImplicitCast(chandle, "resource", "curl_setopt");}
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) Curl.SetOpt(tmp, CurlOption.CURLOPT_CONNECTTIMEOUT, 30); else PhpException.InvalidImplicitCast(chandle, "resource", "curl_setopt");}
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) Curl.SetOpt(tmp, CurlOption.CURLOPT_FOLLOWLOCATION, 0); else PhpException.InvalidImplicitCast(chandle, "resource", "curl_setopt");}
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) Curl.SetOpt(tmp, CurlOption.CURLOPT_RETURNTRANSFER, 1); else PhpException.InvalidImplicitCast(chandle, "resource", "curl_setopt");}
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) Curl.SetOpt(tmp, CurlOption.CURLOPT_HTTP_VERSION, 1); else PhpException.InvalidImplicitCast(chandle, "resource", "curl_setopt");}
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) Curl.SetOpt(tmp, CurlOption.CURLOPT_HTTPHEADER, new PhpArray()); else PhpException.InvalidImplicitCast(chandle, "resource", "curl_setopt");}
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) { PhpArray headers = new PhpArray(1, 0); headers.AddToEnd("Expect:"); Curl.SetOpt(tmp, CurlOption.CURLOPT_HTTPHEADER, headers); } else PhpException.InvalidImplicitCast(chandle, "resource", "curl_setopt");}
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) Curl.SetOpt(tmp, CurlOption.CURLOPT_USERAGENT, "Mozilla/7.0"); else PhpException.InvalidImplicitCast(chandle, "resource", "curl_setopt");}
			// RETURNTRANSFER was set to 1 above, so Execute returns the body as a value. HEADER
			// was set to 0, so response headers are not part of that value.
			object result;
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) result = Curl.Execute(tmp); else { PhpException.InvalidImplicitCast(chandle, "resource", "curl_exec"); result = null; }}
			// The error number and message are read before Close, while the handle still holds the
			// state of the last transfer.
			object errno;
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) errno = Curl.Errno(tmp); else { PhpException.InvalidImplicitCast(chandle, "resource", "curl_errno"); errno = null; }}
			// The error text is fetched even on success and used only in the failure branch below.
			object error;
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) error = Curl.Error(tmp); else { PhpException.InvalidImplicitCast(chandle, "resource", "curl_error"); error = null; }}
			// For example, error number 7 with message m replaces the result with "cURL Error (7):
			// m" followed by a newline. With error number 0 the body from Execute is kept.
			if (PhpComparer.CompareOp(errno, 0, false) > 0) result = Operators.Concat("cURL Error (", errno, "): ", error, "\n");  
			{PhpResource tmp = chandle as PhpResource; if (tmp != null || chandle == null) Curl.Close(tmp); else PhpException.InvalidImplicitCast(chandle, "resource", "curl_close");}
			// The handle is closed on both paths before returning.
			return result;
        }
        #endregion

        #region stripslashes_r

		/// <summary>
		/// Stub for stripslashes_r(array). It reads one argument and forwards it to the instance
		/// overload.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object stripslashes_r(object instance, PhpStack/*!*/ stack)
        {
            // Name used in warnings raised by this call.
            stack.CalleeName = "stripslashes_r";
            object array = stack.PeekValue(1);
            // Frame removed after the single value is read.
            stack.RemoveFrame();
            return ((cFunction)instance).stripslashes_r(stack.Context, array);
        }

		/// <summary>
		/// Applies StripSlashes to every leaf of a possibly nested array, recursing into
		/// sub-arrays, and returns the changed copy.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual object stripslashes_r(ScriptContext/*!*/context,object array)
        {
			// Works on a copy, so the caller's array is left as it was.
			array = PhpVariable.Copy(array, CopyReason.PassedByCopy);
			// Input that cannot be iterated raises the foreach warning and is returned unchanged.
			IPhpEnumerable enumerable = array as IPhpEnumerable;
			if (enumerable == null)
				PhpException.InvalidForeachArgument();
			else
			{
				// The enumerator is taken from the copy, and SetItem below writes back into that
				// same copy under the same key.
				IDictionaryEnumerator enumerator = enumerable.GetForeachEnumerator(true, false, TypeDesc);
				// Keys are preserved. Only values are replaced.
				while (enumerator.MoveNext())
				{
					// A non-array value is converted to a string before stripping, so an integer 5
					// comes back as the string "5". An array value is processed by a recursive
					// call.
					object value = enumerator.Value;
					// The key is kept so the stripped value goes back in the same position.
					object key = enumerator.Key;
					// For example, the value a\'b becomes a'b, and a nested ['x' => 'c\\d']
					// becomes ['x' => 'c\d'].
					Operators.SetItem(!PhpVariables.IsArray(value) ? PhpStrings.StripSlashes(PHP.Core.Convert.ObjectToString(value)) : PhpVariable.Copy(stripslashes_r(context, value), CopyReason.Assigned), key, ref array);
				}
			}
			// Returns the changed copy, or the original input when it was not iterable.
			return array;
        }
        #endregion

        #region selesaidiproses

		/// <summary>
		/// Stub for selesaidiproses(conn, table, where). It reads three required arguments.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object selesaidiproses(object instance, PhpStack/*!*/ stack)
        {
            // Name used in warnings raised by this call.
            stack.CalleeName = "selesaidiproses";
            object conn = stack.PeekValue(1);
            object table = stack.PeekValue(2);
            object where = stack.PeekValue(3);
            // Frame removed after all three values are read.
            stack.RemoveFrame();
            return ((cFunction)instance).selesaidiproses(stack.Context, conn, table, where);
        }

		/// <summary>
		/// Sets the wrkirim column to '1' on the SQL Server rows of table that match where, using
		/// the connection passed in. The query result is discarded, so the method always returns
		/// null.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual object selesaidiproses(ScriptContext/*!*/context,object conn,object table,object where)
        {
			// Copies the arguments so the caller's values stay untouched.
			conn = PhpVariable.Copy(conn, CopyReason.PassedByCopy);
			table = PhpVariable.Copy(table, CopyReason.PassedByCopy);
			where = PhpVariable.Copy(where, CopyReason.PassedByCopy);
			// For example, table outbox and where kode=5 with SQL_DATABASE db give: UPDATE
			// [db].[dbo].[outbox] SET [wrkirim]='1' WHERE kode=5. The where text is inserted
			// exactly as given.
			string sqlstring = PHP.Core.Convert.ObjectToString(Operators.Concat("UPDATE [", context.GetConstantValue("SQL_DATABASE", null), "].[dbo].[", table, "] SET [wrkirim]='1' WHERE ", where));
			{PhpResource tmp = conn as PhpResource; if (tmp != null || conn == null) MsSql.Query(sqlstring, tmp); else PhpException.InvalidImplicitCast(conn, "resource", "mssql_query");}
			// Returns null whether or not the update succeeded.
			return null;
        }
        #endregion

        #region insert_db

		/// <summary>
		/// Stub for insert_db(tabel, data). It reads two required arguments.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object insert_db(object instance, PhpStack/*!*/ stack)
        {
            // Name used in warnings raised by this call.
            stack.CalleeName = "insert_db";
            object tabel = stack.PeekValue(1);
            object data = stack.PeekValue(2);
            // Frame removed after both values are read.
            stack.RemoveFrame();
            return ((cFunction)instance).insert_db(stack.Context, tabel, data);
        }

		/// <summary>
		/// Builds one INSERT from an associative array, using keys as column names and values as
		/// quoted, MySQL-escaped literals. It returns the new auto-increment id on success and
		/// false on failure, after echoing the error and the SQL text.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual object insert_db(ScriptContext/*!*/context,object tabel,object data)
        {
			tabel = PhpVariable.Copy(tabel, CopyReason.PassedByCopy);
			data = PhpVariable.Copy(data, CopyReason.PassedByCopy);
			// Counts columns already written. It is zero, and so false, only on the first pass,
			// which keeps a separator from coming before the first column.
			object i = 0;
			object keys = "";
			object values = "";
			// A non-iterable data argument raises the foreach warning and leaves keys and values
			// empty, so the query still runs with an empty column list.
			IPhpEnumerable enumerable = data as IPhpEnumerable;
			if (enumerable == null)
				PhpException.InvalidForeachArgument();
			else
			{
				IDictionaryEnumerator enumerator = enumerable.GetForeachEnumerator(true, false, TypeDesc);
				while (enumerator.MoveNext())
				{
					object obj = enumerator.Value;
					object key = enumerator.Key;
					// From the second element on, both lists get a comma separator, which keeps
					// keys and values aligned.
					if (PHP.Core.Convert.ObjectToBoolean(i))
					{
						keys = Operators.Append(keys, ", ");
						values = Operators.Append(values, ", ");
					}
					// Keys go in as written, with no quoting or escaping.
					keys = Operators.Append(keys, key);
					// Every value is quoted as a string, whatever its PHP type. An integer 5
					// becomes '5'.
					values = Operators.Append(values, Operators.Concat("'", MySql.EscapeString(PHP.Core.Convert.ObjectToString(obj)), "'"));
					// Incremented after appending, so the separator check on the next pass sees a
					// non-zero value.
					i = Operators.Increment(i);
				}
			}
			// For example, tabel t and data ['a' => 1, 'b' => "x'y"] give: INSERT INTO t (a, b)
			// VALUES('1', 'x\'y').
			object strSql = Operators.Concat("INSERT INTO ", tabel, " (", keys, ") VALUES(", values, ")");
			object result = MySql.Query(PHP.Core.Convert.ObjectToString(strSql));
			// A null query result is treated the same as false.
			if (result == null)
				result = false;
			// On failure, echoes the MySQL error, a colon and the full statement to the script's
			// output.
			if (!PHP.Core.Convert.ObjectToBoolean(result))
			{
				ScriptContext.Echo(MySql.LastErrorMessage(), context);
				ScriptContext.Echo(": ", context);
				ScriptContext.Echo(strSql, context);
			}
			// GetLastInsertedId reads the id produced by this insert on the default link, so no
			// other query should run between the two calls.
			if (PHP.Core.Convert.ObjectToBoolean(result))
				return MySql.GetLastInsertedId();
			return false;
        }
        #endregion

        #region update_db

		/// <summary>
		/// Stub for update_db(tabel, data, where). It reads three required arguments.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object update_db(object instance, PhpStack/*!*/ stack)
        {
            // Name used in warnings raised by this call.
            stack.CalleeName = "update_db";
            object tabel = stack.PeekValue(1);
            object data = stack.PeekValue(2);
            object where = stack.PeekValue(3);
            // Frame removed after all three values are read.
            stack.RemoveFrame();
            return ((cFunction)instance).update_db(stack.Context, tabel, data, where);
        }

		/// <summary>
		/// Builds an UPDATE that sets each key of data to its quoted, escaped value for rows
		/// matching where. It returns true or false, and echoes the MySQL error on failure.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual object update_db(ScriptContext/*!*/context,object tabel,object data,object where)
        {
			tabel = PhpVariable.Copy(tabel, CopyReason.PassedByCopy);
			data = PhpVariable.Copy(data, CopyReason.PassedByCopy);
			where = PhpVariable.Copy(where, CopyReason.PassedByCopy);
			// Zero on the first element only, so the " , " separator is added from the second pair
			// on.
			object i = 0;
			object values = "";
			// A non-iterable data argument raises the foreach warning and leaves the SET list
			// empty, so the query still runs.
			IPhpEnumerable enumerable = data as IPhpEnumerable;
			if (enumerable == null)
				PhpException.InvalidForeachArgument();
			else
			{
				IDictionaryEnumerator enumerator = enumerable.GetForeachEnumerator(true, false, TypeDesc);
				while (enumerator.MoveNext())
				{
					object value = enumerator.Value;
					object key = enumerator.Key;
					if (PHP.Core.Convert.ObjectToBoolean(i))
					{
						values = Operators.Append(values, " , ");
					}
					// Incremented before appending, unlike insert_db. The separator check has
					// already run for this pass, so the output is the same.
					i = Operators.Increment(i);
					// For example, data ['a' => 1, 'b' => 'x'] and where id=3 give: UPDATE t SET
					// a='1' , b='x' WHERE id=3.
					values = Operators.Append(values, Operators.Concat(key, "='", MySql.EscapeString(PHP.Core.Convert.ObjectToString(value)), "'"));
				}
			}
			// The where text is used exactly as given. An empty where leaves WHERE with nothing
			// after it.
			object strSql = Operators.Concat("UPDATE ", tabel, " SET ", values, " WHERE ", where);
			object result = MySql.Query(PHP.Core.Convert.ObjectToString(strSql));
			// A null result is treated as false.
			if (result == null)
				result = false;
			if (!PHP.Core.Convert.ObjectToBoolean(result))
			{
				ScriptContext.Echo(MySql.LastErrorMessage(), context);
			}
			// A query that succeeds returns true no matter how many rows it changed.
			if (PHP.Core.Convert.ObjectToBoolean(result))
				return true;
			return false;
        }
        #endregion

        #region update_db_num

		/// <summary>
		/// Stub for update_db_num(tabel, data, where). It reads three required arguments.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object update_db_num(object instance, PhpStack/*!*/ stack)
        {
            // Name used in warnings raised by this call.
            stack.CalleeName = "update_db_num";
            object tabel = stack.PeekValue(1);
            object data = stack.PeekValue(2);
            object where = stack.PeekValue(3);
            // Frame removed after all three values are read.
            stack.RemoveFrame();
            return ((cFunction)instance).update_db_num(stack.Context, tabel, data, where);
        }

		/// <summary>
		/// Like update_db, except that each column is increased by its value instead of being
		/// replaced. Values go into the SQL with no quotes or escaping, so callers pass numbers.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual object update_db_num(ScriptContext/*!*/context,object tabel,object data,object where)
        {
			tabel = PhpVariable.Copy(tabel, CopyReason.PassedByCopy);
			data = PhpVariable.Copy(data, CopyReason.PassedByCopy);
			where = PhpVariable.Copy(where, CopyReason.PassedByCopy);
			// Same first-element flag as update_db.
			object i = 0;
			object values = "";
			IPhpEnumerable enumerable = data as IPhpEnumerable;
			if (enumerable == null)
				PhpException.InvalidForeachArgument();
			else
			{
				IDictionaryEnumerator enumerator = enumerable.GetForeachEnumerator(true, false, TypeDesc);
				while (enumerator.MoveNext())
				{
					object value = enumerator.Value;
					object key = enumerator.Key;
					if (PHP.Core.Convert.ObjectToBoolean(i))
					{
						values = Operators.Append(values, " , ");
					}
					i = Operators.Increment(i);
					// For example, data ['saldo' => 5, 'n' => -1] and where id=2 give: UPDATE t
					// SET saldo=saldo+5 , n=n+-1 WHERE id=2.
					values = Operators.Append(values, Operators.Concat(key, "=", key, "+", value));
				}
			}
			// The where text is used exactly as given.
			object strSql = Operators.Concat("UPDATE ", tabel, " SET ", values, " WHERE ", where);
			object result = MySql.Query(PHP.Core.Convert.ObjectToString(strSql));
			// A null result is treated as false.
			if (result == null)
				result = false;
			if (!PHP.Core.Convert.ObjectToBoolean(result))
			{
				ScriptContext.Echo(MySql.LastErrorMessage(), context);
			}
			// A query that succeeds returns true even when no row matched.
			if (PHP.Core.Convert.ObjectToBoolean(result))
				return true;
			return false;
        }
        #endregion

        #region delete_data

		/// <summary>
		/// Stub for delete_data(tabel, where, limit?, orderby?). Missing optional arguments arrive
		/// as Arg.Default.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object delete_data(object instance, PhpStack/*!*/ stack)
        {
            // Name used in warnings raised by this call.
            stack.CalleeName = "delete_data";
            object tabel = stack.PeekValue(1);
            object where = stack.PeekValue(2);
            object limit = stack.PeekValueOptional(3);
            object orderby = stack.PeekValueOptional(4);
            // Frame removed after the required and optional values are read.
            stack.RemoveFrame();
            return ((cFunction)instance).delete_data(stack.Context, tabel, where, limit, orderby);
        }

		/// <summary>
		/// Builds and runs a MySQL DELETE and returns true or false. Here limit comes before
		/// orderby, the reverse of get_data, so callers must not reuse that method's argument
		/// order.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual object delete_data(ScriptContext/*!*/context,object tabel,object where,[Optional()]object limit,[Optional()]object orderby)
        {
			tabel = PhpVariable.Copy(tabel, CopyReason.PassedByCopy);
			where = PhpVariable.Copy(where, CopyReason.PassedByCopy);
			// An omitted limit or orderby becomes an empty string, which later drops out of the
			// statement.
			if (limit != (object)Arg.Default) limit = PhpVariable.Copy(limit, CopyReason.PassedByCopy); else limit = "";
			if (orderby != (object)Arg.Default) orderby = PhpVariable.Copy(orderby, CopyReason.PassedByCopy); else orderby = "";
			// Any PHP-empty limit, including 0 and "0", means no LIMIT clause. Otherwise 10
			// becomes "LIMIT 10".
			if (PhpVariable.IsEmpty(limit))
			{
				limit = "";
			}
			else
			{
				limit = Operators.Prepend(limit, "LIMIT ");
			}
			// An empty where becomes the condition 1, which matches every row of the table.
			if (PhpVariable.IsEmpty(where))
				where = "1";
			// Uses loose equality with "", so null also counts as no ordering.
			if (!PhpComparer.CompareEq(orderby, ""))
			{
				orderby = Operators.Prepend(orderby, "ORDER BY ");
			}
			// For example, delete_data('t', 'id>3', 5, 'id') gives: DELETE FROM t WHERE id>3 ORDER
			// BY id LIMIT 5, with extra spaces where a clause is empty.
			object strSql = Operators.Concat("DELETE FROM ", tabel, " WHERE ", where, " ", orderby, " ", limit);
			object result = MySql.Query(PHP.Core.Convert.ObjectToString(strSql));
			// A null result is treated as false.
			if (result == null)
				result = false;
			if (!PHP.Core.Convert.ObjectToBoolean(result))
			{
				ScriptContext.Echo(MySql.LastErrorMessage(), context);
			}
			// Success gives true regardless of how many rows were deleted.
			if (PHP.Core.Convert.ObjectToBoolean(result))
				return true;
			return false;
        }
        #endregion

        #region get_data

		/// <summary>
		/// Stub for get_data(tabel, where, orderby?, limit?, select?). Optional arguments that are
		/// absent come through as Arg.Default.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object get_data(object instance, PhpStack/*!*/ stack)
        {
            // Name used in warnings raised by this call.
            stack.CalleeName = "get_data";
            object tabel = stack.PeekValue(1);
            object where = stack.PeekValue(2);
            object orderby = stack.PeekValueOptional(3);
            object limit = stack.PeekValueOptional(4);
            object select = stack.PeekValueOptional(5);
            // Frame removed after all five slots are read.
            stack.RemoveFrame();
            return ((cFunction)instance).get_data(stack.Context, tabel, where, orderby, limit, select);
        }

		/// <summary>
		/// Runs a MySQL SELECT and returns the result resource, or false with the error echoed.
		/// Fetching rows is left to the caller. Defaults: no ORDER BY, no LIMIT, and select *.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual object get_data(ScriptContext/*!*/context,object tabel,object where,[Optional()]object orderby,[Optional()]object limit,[Optional()]object select)
        {
			tabel = PhpVariable.Copy(tabel, CopyReason.PassedByCopy);
			where = PhpVariable.Copy(where, CopyReason.PassedByCopy);
			// Defaults are chosen so that an omitted clause turns into empty text in the
			// statement.
			if (orderby != (object)Arg.Default) orderby = PhpVariable.Copy(orderby, CopyReason.PassedByCopy); else orderby = "";
			if (limit != (object)Arg.Default) limit = PhpVariable.Copy(limit, CopyReason.PassedByCopy); else limit = "";
			if (select != (object)Arg.Default) select = PhpVariable.Copy(select, CopyReason.PassedByCopy); else select = "*";
			// Loose comparison with "", so null also means no ORDER BY.
			if (!PhpComparer.CompareEq(orderby, ""))
			{
				orderby = Operators.Prepend(orderby, "ORDER BY ");
			}
			// An empty where becomes 1 and selects every row.
			if (PhpVariable.IsEmpty(where))
				where = "1";
			// A PHP-empty limit such as 0 or "" is left out. A limit of "10,20" becomes "LIMIT
			// 10,20".
			if (!PhpVariable.IsEmpty(limit))
			{
				limit = Operators.Prepend(limit, "LIMIT ");
			}
			// For example, get_data('t', '', 'id DESC', 10, 'id') gives: SELECT id FROM t WHERE 1
			// ORDER BY id DESC LIMIT 10.
			object strSql = Operators.Concat("SELECT ", select, " FROM ", tabel, " WHERE ", where, " ", orderby, " ", limit);
			object result = MySql.Query(PHP.Core.Convert.ObjectToString(strSql));
			// A null result is turned into false, which is also what the caller receives on
			// failure.
			if (result == null)
				result = false;
			if (!PHP.Core.Convert.ObjectToBoolean(result))
			{
				ScriptContext.Echo(MySql.LastErrorMessage(), context);
			}
			return result;
        }
        #endregion

        #region get_data_single

		/// <summary>
		/// Stub for get_data_single(tabel, where, orderby?, select?). This method has no limit
		/// slot.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object get_data_single(object instance, PhpStack/*!*/ stack)
        {
            // Name used in warnings raised by this call.
            stack.CalleeName = "get_data_single";
            object tabel = stack.PeekValue(1);
            object where = stack.PeekValue(2);
            object orderby = stack.PeekValueOptional(3);
            object select = stack.PeekValueOptional(4);
            // Frame removed after all four slots are read.
            stack.RemoveFrame();
            return ((cFunction)instance).get_data_single(stack.Context, tabel, where, orderby, select);
        }

		/// <summary>
		/// Returns the first row that matches, as the array FetchArray builds, or false when there
		/// is no row or the query fails. On failure it echoes the statement and the MySQL error.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual object get_data_single(ScriptContext/*!*/context,object tabel,object where,[Optional()]object orderby,[Optional()]object select)
        {
			tabel = PhpVariable.Copy(tabel, CopyReason.PassedByCopy);
			where = PhpVariable.Copy(where, CopyReason.PassedByCopy);
			if (orderby != (object)Arg.Default) orderby = PhpVariable.Copy(orderby, CopyReason.PassedByCopy); else orderby = "";
			if (select != (object)Arg.Default) select = PhpVariable.Copy(select, CopyReason.PassedByCopy); else select = "*";
			// Same ORDER BY and WHERE defaults as get_data. LIMIT 1 is always appended.
			if (!PhpComparer.CompareEq(orderby, ""))
			{
				orderby = Operators.Prepend(orderby, "ORDER BY ");
			}
			if (PhpVariable.IsEmpty(where))
				where = "1";
			// For example, get_data_single('t', 'id=4') gives: SELECT * FROM t WHERE id=4  LIMIT
			// 1.
			object strSql = Operators.Concat("SELECT ", select, " FROM ", tabel, " WHERE ", where, " ", orderby, " LIMIT 1");
			object result = MySql.Query(PHP.Core.Convert.ObjectToString(strSql));
			// A null query result is treated as false, which also sends the fetch below down its
			// warning path.
			if (result == null)
				result = false;
			if (!PHP.Core.Convert.ObjectToBoolean(result))
			{
				// Rebuilds the statement piece by piece in the echo, then the error text after an
				// arrow, so the failing SQL can be seen in the output.
				ScriptContext.Echo("SELECT ", context);
				ScriptContext.Echo(select, context);
				ScriptContext.Echo(" FROM ", context);
				ScriptContext.Echo(tabel, context);
				ScriptContext.Echo(" WHERE ", context);
				ScriptContext.Echo(where, context);
				ScriptContext.Echo(" ", context);
				ScriptContext.Echo(orderby, context);
				ScriptContext.Echo(" LIMIT 1 --> ", context);
				ScriptContext.Echo(MySql.LastErrorMessage(), context);
			}
			// If the query failed, result is false, which is not a resource. The fetch then raises
			// the implicit-cast warning and row ends up false.
			object row;
			{PhpResource tmp = result as PhpResource; if (tmp != null || result == null) row = MySql.FetchArray(tmp); else { PhpException.InvalidImplicitCast(result, "resource", "mysql_fetch_array"); row = null; }}
			// A null row, meaning no row matched or the fetch failed, is returned as false.
			if (row == null)
				row = false;
			return row;
        }
        #endregion

        #region insertoutbox

		/// <summary>
		/// Stub for insertoutbox with five required and five optional arguments. Absent optional
		/// ones come through as Arg.Default.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object insertoutbox(object instance, PhpStack/*!*/ stack)
        {
            // Name used in warnings raised by this call.
            stack.CalleeName = "insertoutbox";
            object conn = stack.PeekValue(1);
            object kodereseller = stack.PeekValue(2);
            object pengirim = stack.PeekValue(3);
            object tipepengirim = stack.PeekValue(4);
            object isi = stack.PeekValue(5);
            object isperintah = stack.PeekValueOptional(6);
            object prioritas = stack.PeekValueOptional(7);
            object kodetransaksi = stack.PeekValueOptional(8);
            object kodeinbox = stack.PeekValueOptional(9);
            object status = stack.PeekValueOptional(10);
            // Frame removed after all ten slots are read.
            stack.RemoveFrame();
            return ((cFunction)instance).insertoutbox(stack.Context, conn, kodereseller, pengirim, tipepengirim, isi, isperintah, prioritas, kodetransaksi, kodeinbox, status);
        }

		/// <summary>
		/// Inserts one row into the SQL Server outbox table on conn and returns the first fetched
		/// row of the inserted kode values, or false. Omitted optional fields default to isperintah
		/// "0", prioritas "99", status "0", and empty kodetransaksi and kodeinbox.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual object insertoutbox(ScriptContext/*!*/context,object conn,object kodereseller,object pengirim,object tipepengirim,object isi,[Optional()]object isperintah,[Optional()]object prioritas,[Optional()]object kodetransaksi,[Optional()]object kodeinbox,[Optional()]object status)
        {
			conn = PhpVariable.Copy(conn, CopyReason.PassedByCopy);
			kodereseller = PhpVariable.Copy(kodereseller, CopyReason.PassedByCopy);
			pengirim = PhpVariable.Copy(pengirim, CopyReason.PassedByCopy);
			tipepengirim = PhpVariable.Copy(tipepengirim, CopyReason.PassedByCopy);
			isi = PhpVariable.Copy(isi, CopyReason.PassedByCopy);
			if (isperintah != (object)Arg.Default) isperintah = PhpVariable.Copy(isperintah, CopyReason.PassedByCopy); else isperintah = "0";
			if (prioritas != (object)Arg.Default) prioritas = PhpVariable.Copy(prioritas, CopyReason.PassedByCopy); else prioritas = "99";
			if (kodetransaksi != (object)Arg.Default) kodetransaksi = PhpVariable.Copy(kodetransaksi, CopyReason.PassedByCopy); else kodetransaksi = "";
			if (kodeinbox != (object)Arg.Default) kodeinbox = PhpVariable.Copy(kodeinbox, CopyReason.PassedByCopy); else kodeinbox = "";
			if (status != (object)Arg.Default) status = PhpVariable.Copy(status, CopyReason.PassedByCopy); else status = "0";
			// Single quotes are removed from isi rather than doubled, so message text such as it's
			// is stored as its.
			isi = PhpStrings.Replace("'", "", isi);
			// Every other text field is quoted through mssql_escape, which doubles single quotes,
			// for example O'Neil becomes O''Neil.
			kodereseller = PhpVariable.Copy(mssql_escape(context, kodereseller), CopyReason.Assigned);
			pengirim = PhpVariable.Copy(mssql_escape(context, pengirim), CopyReason.Assigned);
			tipepengirim = PhpVariable.Copy(mssql_escape(context, tipepengirim), CopyReason.Assigned);
			isperintah = PhpVariable.Copy(mssql_escape(context, isperintah), CopyReason.Assigned);
			prioritas = PhpVariable.Copy(mssql_escape(context, prioritas), CopyReason.Assigned);
			kodetransaksi = PhpVariable.Copy(mssql_escape(context, kodetransaksi), CopyReason.Assigned);
			kodeinbox = PhpVariable.Copy(mssql_escape(context, kodeinbox), CopyReason.Assigned);
			status = PhpVariable.Copy(mssql_escape(context, status), CopyReason.Assigned);
			// The batch declares a table variable, inserts the row with OUTPUT Inserted.kode into
			// it, then selects from it, so the query's first result set holds the new kode. Both
			// date columns get GETDATE(). bebas_biaya is fixed at '1', kode_modul and
			// kode_terminal are NULL, and pengirim is written as an empty string. An empty
			// kodeinbox is stored as '1' and an empty kodetransaksi as NULL.
			object strSql = Operators.Concat("declare @p1 table (col2 varchar(30));INSERT INTO [", context.GetConstantValue("SQL_DATABASE", null), "].[dbo].[outbox] ([tgl_entri],[penerima],[tipe_penerima],[pesan],[status],[tgl_status],[kode_reseller],[bebas_biaya],[prioritas],[is_perintah],[kode_modul],[kode_inbox],[kode_transaksi],[kode_terminal], [pengirim]) OUTPUT Inserted.kode into @p1 VALUES (GETDATE(), '", pengirim, "','", tipepengirim, "','", isi, "','", status, "',GETDATE(),'", kodereseller, "','1','", prioritas, "','", isperintah, "',NULL,", !PhpVariable.IsEmpty(kodeinbox) ? Operators.Concat("'", kodeinbox, "'") : "'1'", ",", !PhpVariable.IsEmpty(kodetransaksi) ? Operators.Concat("'", kodetransaksi, "'") : "NULL", ",NULL,'');select * from @p1;");
			string str = PHP.Core.Convert.ObjectToString(strSql);
			object result1;
			{PhpResource tmp = conn as PhpResource; if (tmp != null || conn == null) result1 = MsSql.Query(str, tmp); else { PhpException.InvalidImplicitCast(conn, "resource", "mssql_query"); result1 = null; }}
			// A null query result becomes false, and the fetch then raises a cast warning and
			// returns false.
			if (result1 == null)
				result1 = false;
			object result2;
			{PhpResource tmp = result1 as PhpResource; if (tmp != null || result1 == null) result2 = MsSql.FetchArray(tmp); else { PhpException.InvalidImplicitCast(result1, "resource", "mssql_fetch_array"); result2 = null; }}
			// A missing row is returned as false.
			if (result2 == null)
				result2 = false;
			return result2;
        }
        #endregion

        #region mssql_escape

		/// <summary>
		/// Stub for mssql_escape(str). It reads one argument.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object mssql_escape(object instance, PhpStack/*!*/ stack)
        {
            // Name used in warnings raised by this call.
            stack.CalleeName = "mssql_escape";
            object str = stack.PeekValue(1);
            // Frame removed after the value is read.
            stack.RemoveFrame();
            return ((cFunction)instance).mssql_escape(stack.Context, str);
        }

		/// <summary>
		/// Quotes a value for a SQL Server string literal by doubling single quotes. When
		/// magic_quotes_gpc is on, backslashes are stripped first, so a\'b becomes a''b instead of
		/// a\''b.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual object mssql_escape(ScriptContext/*!*/context,object str)
        {
			str = PhpVariable.Copy(str, CopyReason.PassedByCopy);
			// Stripping only under magic quotes avoids removing backslashes that were part of the
			// original input.
			if (PhpIni.GetMagicQuotesGPC())
				str = PhpStrings.StripSlashes(PHP.Core.Convert.ObjectToString(str));
			// The result is a string. For example, it's becomes it''s.
			return PhpStrings.Replace("'", "''", str);
        }
        #endregion

        #region filter_data

		/// <summary>
		/// Stub for filter_data(data). It reads one argument.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static object filter_data(object instance, PhpStack/*!*/ stack)
        {
            // Name used in warnings raised by this call.
            stack.CalleeName = "filter_data";
            object data = stack.PeekValue(1);
            // Frame removed after the value is read.
            stack.RemoveFrame();
            return ((cFunction)instance).filter_data(stack.Context, data);
        }

		/// <summary>
		/// Turns a value into HTML-safe, trimmed, SQL Server-quoted text, then swaps a few text
		/// emoticons for numeric character references.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual object filter_data(ScriptContext/*!*/context,object data)
        {
			data = PhpVariable.Copy(data, CopyReason.PassedByCopy);
			// HTML-encodes &, < and >, along with both kinds of quote, then trims whitespace from
			// both ends. Encoding runs before the replacements below, which is why they look for
			// the encoded forms.
			data = PhpStrings.Trim(PhpStrings.HtmlSpecialCharsEncode(PHP.Core.Convert.ObjectToString(data), QuoteStyle.BothQuotes));
			// Passes through mssql_escape, so the magic-quotes stripping and quote doubling from
			// that method also apply here.
			data = PhpVariable.Copy(mssql_escape(context, data), CopyReason.Assigned);
			// Matches &lt;3 because the < in "<3" was already encoded above, so "<3" in the input
			// becomes &#9829;.
			data = PhpStrings.Replace("&lt;3", "&#9829;", data);
			// ":)" and ":-)" are replaced separately and do not overlap, so "hi :-)" becomes "hi
			// &#9786;".
			data = PhpStrings.Replace(":)", "&#9786;", data);
			data = PhpStrings.Replace(":-)", "&#9786;", data);
			// For example, input " <3 :) " gives "&#9829; &#9786;".
			return data;
        }
        #endregion
    }

	#endregion

}
