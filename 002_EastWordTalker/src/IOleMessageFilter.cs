/*
 * Managed declaration of the standard COM IMessageFilter interface, identified by its fixed GUID.
 * PreserveSig keeps each method's int return as the raw result instead of turning it into
 * exceptions. The methods must stay in this order because COM binds them by vtable slot, not by
 * name.
 */
using East.WordTalker.AccessReading;
using East.WordTalker.Common;
using East.WordTalker.Core;
using East.WordTalker.Pane;
using System;
using System.Runtime.InteropServices;
using WordTalkerResources = East.WordTalker.Properties.Resources;

namespace East.WordTalker
{
	#region Interop declarations
#pragma warning disable

	[ComImport, Guid("00000016-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	interface IOleMessageFilter
	{
		//http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cossdk/htm/imessagefilter_5uhz.asp
		[PreserveSig]
		int HandleInComingCall(int dwCallType, IntPtr hTaskCaller,
		   int dwTickCount, IntPtr lpInterfaceInfo);

		//http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cossdk/htm/imessagefilter_3812.asp
		[PreserveSig]
		int RetryRejectedCall(IntPtr hTaskCallee,
		   int dwTickCount, int dwRejectType);

		//http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cossdk/htm/imessagefilter_76fb.asp
		[PreserveSig]
		int MessagePending(IntPtr hTaskCallee,
		   int dwTickCount, int dwPendingType);
	}
#pragma warning restore
	#endregion
}
