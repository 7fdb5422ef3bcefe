// Stands in for the Signalphire Android permission plug-in (AndroidBuddy): every permission is granted.
using System;
using System.Linq;
using Signalphire.AndroidBuddyPermissions;

namespace Signalphire.AndroidBuddyPermissions
{
	public enum StatusResponse { PERMISSION_RESPONSE_GRANTED, PERMISSION_RESPONSE_CAN_REQUEST, PERMISSION_RESPONSE_PROVIDE_RATIONALE }
	public enum NativeAndroidPermissionStatus { PERMISSION_GRANTED, PERMISSION_DENIED }

	public class PermissionResult
	{
		public string Permission;
		public NativeAndroidPermissionStatus Status;
	}
}

namespace Signalphire
{
	public class AndroidBuddy
	{
		public static AndroidBuddy Instance { get; } = new AndroidBuddy();

		public static event Action<PermissionResult[]> OnAndroidPermissionCallback;

		public StatusResponse GetAndroidPermissionStatus(string permission) { return StatusResponse.PERMISSION_RESPONSE_GRANTED; }

		public void RequestAndroidPermissions(string[] permissions)
		{
			// No Android dialog appears here: the callback runs at once, inside this call,
			// reporting every permission granted.
			OnAndroidPermissionCallback?.Invoke(permissions.Select(p => new PermissionResult { Permission = p, Status = NativeAndroidPermissionStatus.PERMISSION_GRANTED }).ToArray());
		}
	}
}
