/*
 * Finds the touch screen through WMI once, when the class is first used, and resets it on request
 * by disabling it, waiting 200 ms and enabling it again. The device is cached in a static field.
 * If no entity was named exactly "HID-compliant touch screen", the enable and disable steps do
 * nothing, and errors from the device calls are logged rather than thrown.
 */
using System;
using System.Management;
using IXVOTRA.DataCenter;


namespace IXVOTRA.UI.Helper
{
	public static class CommonHelper
	{
		private static ManagementObject _TouchDevice;

		static CommonHelper()
		{
			_TouchDevice = null;
			GetTouchDevice();
		}

		public static void ResetTouchScreenDrive()
		{
			DisableTouch();
			System.Threading.Thread.Sleep(200);
			EnableTouch();
		}

		/// <summary>
		/// 获取触摸物理设备
		/// </summary>
		private static void GetTouchDevice()
		{
			ManagementObjectSearcher objSearcher = new ManagementObjectSearcher("SELECT * FROM win32_PnPEntity");
			foreach (ManagementObject mObj in objSearcher.Get())
			{
				// When several entities match, the last one enumerated is kept.
				if (Convert.ToString(mObj["Name"]) == "HID-compliant touch screen")
				{
					_TouchDevice = mObj;
				}
			}
		}

		/// <summary>
		/// 启用触摸设备
		/// </summary>
		private static void EnableTouch()
		{
			if (_TouchDevice == null)
				return;
			try { _TouchDevice.InvokeMethod("Enable", null); }
			catch (Exception e) { ProgramLogHelper.Error(e, "UI"); }
		}

		/// <summary>
		/// 禁用触摸设备
		/// </summary>
		private static void DisableTouch()
		{
			if (_TouchDevice == null)
				return;
			try { _TouchDevice.InvokeMethod("Disable", null); }
			catch (Exception e) { ProgramLogHelper.Error(e, "UI"); }
		}
	}
}
