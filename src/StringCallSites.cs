/*
 * Holds two shared dynamic call sites that call the methods named stripslashes_r and mssql_escape
 * on a target object, passing a ScriptContext and one argument and returning an object.
 */
using System;
using System.Runtime.CompilerServices;
using PHP.Core;
using PHP.Core.Binders;
using PHP.Core.Reflection;

internal static class StringCallSites
{
        public static readonly CallSite<Func<CallSite, object, ScriptContext, object, object>> StripSlashesCall;
        public static readonly CallSite<Func<CallSite, object, ScriptContext, object, object>> MsSqlEscapeCall;

        /// <summary>
        /// Each site is created once here, so every caller reuses the same site and its binding
        /// cache.
        /// </summary>
        static StringCallSites()
        {
                StripSlashesCall = CallSite<Func<CallSite, object, ScriptContext, object, object>>.Create( Binder.MethodCall( "stripslashes_r", 0, 1, (DTypeDesc)Messaging.Data.cFunction.TypeDesc, typeof( object ) ) );
                MsSqlEscapeCall = CallSite<Func<CallSite, object, ScriptContext, object, object>>.Create( Binder.MethodCall( "mssql_escape", 0, 1, (DTypeDesc)Messaging.Data.cFunction.TypeDesc, typeof( object ) ) );
        }
}
