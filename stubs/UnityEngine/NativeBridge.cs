// Stand-in for Unity's native-plug-in bridge (UnitySendMessage): when lib__Internal.so (stubs/icloud) sits
// beside the program, it is handed a function pointer that queues its answers through Host.SendMessageToObject,
// and its data folder is Application.persistentDataPath.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	internal static unsafe class NativeBridge
	{
#pragma warning disable CA2255 // a library module initializer is wanted here: the pointer must be set before any import is called
		[ModuleInitializer]
#pragma warning restore CA2255
		internal static void Init()
		{
			IntPtr lib, set;
			if( !NativeLibrary.TryLoad( Path.Combine( AppContext.BaseDirectory, "lib__Internal.so" ), out lib ) ) return;
			if( !NativeLibrary.TryGetExport( lib, "UnityStandIn_SetSendMessage", out set ) ) return;
			( (delegate* unmanaged<delegate* unmanaged<byte*, byte*, byte*, void>, void>)set )( &Send );
			// The library finds its folder with getenv, which a managed SetEnvironmentVariable does not reach.
			setenv( "UNITY_PERSISTENT_DATA_PATH", Application.persistentDataPath, 1 );
		}

		[DllImport( "libc" )]
		static extern int setenv( string name, string value, int overwrite );

		[UnmanagedCallersOnly]
		static void Send( byte* objectName, byte* method, byte* arg )
		{
			Host.SendMessageToObject( Marshal.PtrToStringUTF8( (IntPtr)objectName ), Marshal.PtrToStringUTF8( (IntPtr)method ),
				Marshal.PtrToStringUTF8( (IntPtr)arg ) ?? "" );
		}
	}
}
