/*
 * Drives an ADC evaluation board through a native FIFO library: it fills the board's FIFOs,
 * captures samples from them and reads or writes SPI registers. The fill and capture methods first
 * select this instance's device index in the library. Native int results go through FADError,
 * which counts values below 1 as failures and, when ShowErrorMessages is set, sends the library's
 * error text to the IStatusNotify sink. FillFIFOs and the timer's Elapsed handler share one timer
 * that limits full-flag polling to one second. Exceptions are reported the same way and become
 * false, an empty array or zero.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using CustomForms;

namespace EvalADC.Blocks
{
	public class FIFO4x : IStatusNotifier
	{

		#region Declarations

		/// <summary>
		/// Passed by ref to the native SPI calls, so the order and short size of these three fields
		/// are the layout the library reads and writes.
		/// </summary>
		public struct SPIParameters
		{
			private short mLongInst;
			private short mLSBFirst;
			private short mSDOActive;
			#region Constructors
			public SPIParameters(short LongInst, short LSBFirst, short SDOActive)
			{
				this.mLongInst = LongInst;
				this.mLSBFirst = LSBFirst;
				this.mSDOActive = SDOActive;
			}
			#endregion
			#region Get/Set
			public short LongInst
			{
				get
				{
					return mLongInst;
				}
				set
				{
					mLongInst = value;
				}
			}
			public short LSBFirst
			{
				get
				{
					return mLSBFirst;
				}
				set
				{
					mLSBFirst = value;
				}
			}
			public short SDOActive
			{
				get
				{
					return mSDOActive;
				}
				set
				{
					mSDOActive = value;
				}
			}
			#endregion
		}

		/// <summary>
		/// These numeric values are sent as shorts to the native capture and full-flag calls.
		/// </summary>
		public enum FIFOChannel : int
		{
			A = 1,
			B = 2,
			Dual = 3
		}

		/// <summary>
		/// The low four bits pick the fill call and Poll is a flag above them, so NoSuspend | Poll
		/// (17) fills without suspend and then polls, because 17 &amp; 15 = 1.
		/// </summary>
		public enum FIFOFillMode : int
		{
			Suspend = 0,
			NoSuspend = 1,
			Poll = 16
		}

		public enum FIFOOutputWidth : int
		{
			OW_16Bit = 0,
			OW_18Bit = 1
		}

		private FIFOOutputWidth mOutWidth;
		/// <summary>
		/// The constructor does not set this, so it stays 0 until Channel is assigned, and 0 is
		/// what the native calls then receive.
		/// </summary>
		private FIFOChannel mChannel;
		private FIFOFillMode mFillMode;
		/// <summary>
		/// Milliseconds passed to the native fill calls and also the sleep between full-flag polls,
		/// so at the default 50 the one-second poll checks about 20 times.
		/// </summary>
		private int mFillDelay;
		private int mPacketDelay;
		private short mDevIndex;
		private bool mShowMsg;

		private IStatusNotify mSN;
		/// <summary>
		/// Runs while FillFIFOs polls; its Elapsed handler stops it, and that ends the poll loop.
		/// </summary>
		private System.Timers.Timer mTmr;

		/// <summary>
		/// Matches the native CaptureFIFO signature, so the instance CaptureFIFO(int) can call
		/// through mCaptureDlg.
		/// </summary>
		private delegate int CaptureDlg(ref int data, int numSamples, short FIFOChannel);
		private CaptureDlg mCaptureDlg;
		#endregion

		#region DLL stuff

		#region Firmware functions
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static short Version(short index);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int FWVersion(short index, System.Text.StringBuilder str);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int GetEEPROMBytes(ref byte data, int length);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int SelectOutputWidth(short mode);
		#endregion

		#region Digital functions
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int GetFIFOFullFlag(ref short full, short FIFOChannel);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int FillFIFOs(int delay_ms);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int FillStream(int delay_ms);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int FillNoSuspend(int delay_ms);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int FillNoSuspendFinish();
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int CaptureFIFO(ref int data, int numSamples, short FIFOChannel);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int CaptureFIFO_Bytes(ref byte data, int numSamples, short FIFOChannel);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int GetBHBFullFlag(ref short full);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int FillBHB(int delay_ms);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int CaptureBHB(ref int data, int numSamples);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int GetStatus(ref byte flags);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int ControlABCD(short A, short B, short C, short D);
		#endregion

		#region SPI Functions
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int SPI_InitFW(short channel, ref SPIParameters param);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int SPI_InitChannel(ref SPIParameters param);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int SPI_ReadChannelParam(ref SPIParameters param);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int SPI_ResetChannel();
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int SPI_Read(short address, ref byte data, int length);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static int SPI_Write(short address, ref byte data, int length);
		#endregion

		#region Utility functions
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static short FindDevices();
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static short GetDeviceCount();
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			private extern static void GetDeviceNameOf(short index, StringBuilder name);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			private extern static void GetDeviceName(StringBuilder name);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			private extern static short SetDeviceName(StringBuilder name);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static short GetDeviceIndexOf(StringBuilder name);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static short GetDeviceIndex();
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static void SetDeviceIndex(short index);
		[System.Runtime.InteropServices.DllImport(@"FIFOInterface.dll")]
			public extern static void GetErrorMessage(int errNum, StringBuilder str);
		#endregion

		#endregion

		#region Constructors
		/// <summary>
		/// With no notifier, errors are only reflected in return values.
		/// </summary>
		public FIFO4x(): this((short)0, null) 
		{
		}

		public FIFO4x(short DeviceIndex): this(DeviceIndex, null) 
		{
		}

		public FIFO4x(short DeviceIndex, IStatusNotify StatusNotify)
		{
			mDevIndex = DeviceIndex;
			mShowMsg = true;
			mTmr = new System.Timers.Timer();
			mTmr.Elapsed += new ElapsedEventHandler(mTmr_Elapsed);
			mTmr.Interval = 1000;
			mFillDelay = 50;
			mPacketDelay = 0;
			mFillMode = FIFOFillMode.NoSuspend;
			mOutWidth = FIFOOutputWidth.OW_16Bit;
			mSN = StatusNotify;
			// The name CaptureFIFO resolves to the extern overload, since only it fits the
			// delegate's (ref int, int, short) signature.
			mCaptureDlg = new CaptureDlg(CaptureFIFO);
		}
		#endregion

		#region Get/Set
		public short DeviceIndex
		{
			get
			{
				return mDevIndex;
			}
			set
			{
				mDevIndex = value;
			}
		}

		public FIFOChannel Channel
		{
			get
			{
				return mChannel;
			}
			set
			{
				mChannel = value;
			}
		}

		public FIFOFillMode FillMode
		{
			get
			{
				return mFillMode;
			}
			set
			{
				mFillMode = value;
			}
		}

		public FIFOOutputWidth OutputWidth
		{
			get
			{
				return mOutWidth;
			}
			set
			{
				mOutWidth = value;
			}
		}

		public int FillDelay
		{
			get
			{
				return mFillDelay;
			}
			set
			{
				mFillDelay = value;
			}
		}

		public int PacketDelay
		{
			get
			{
				return mPacketDelay;
			}
			set
			{
				mPacketDelay = value;
			}
		}

		public bool ShowErrorMessages
		{
			get
			{
				return mShowMsg;
			}
			set
			{
				mShowMsg = value;
			}
		}

		public IStatusNotify StatusNotify
		{
			get
			{
				return mSN;
			}
		}
		#endregion

		#region Methods
		public bool FillFIFOs()
		{
			int i = 0;
			short full = 0;

			try
			{
				// Device selection is held by the native library, so each call reselects this
				// instance's index in case another instance changed it.
				SetDeviceIndex(mDevIndex);
				// A mode of Poll alone (16) gives 16 & 15 = 0 and takes this Suspend branch, where
				// the Poll flag is not checked.
				if ((Convert.ToInt32(mFillMode) & 15) == Convert.ToInt32(FIFOFillMode.Suspend))
				{
					i = FillFIFOs(mFillDelay);
				}
				if ((Convert.ToInt32(mFillMode) & 15) == Convert.ToInt32(FIFOFillMode.NoSuspend))
				{ // No Suspend
					i = FillNoSuspend(mFillDelay);
					// Polling only starts when the fill call returned 1.
					if (Convert.ToBoolean(mFillMode & FIFOFillMode.Poll) && (i == 1))
					{
						mTmr.Start();
						// Each pass stops on a full FIFO or on a native error code, otherwise
						// sleeps mFillDelay and checks again until the timer stops itself.
						while (mTmr.Enabled)
						{
							i = GetFIFOFullFlag(ref full, Convert.ToInt16(mChannel));
							if ((full == 1) || (i != 1))
								break;
							Thread.Sleep(mFillDelay);
						}
						// If the loop ended early, the timer is stopped here so it cannot fire
						// during a later fill.
						if (mTmr.Enabled)
						{
							mTmr.Stop();
						}
						// This message is sent whenever a notifier is set, even with
						// ShowErrorMessages off.
						if ((i == 1) && (full != 1))
						{ // timed out
							this.DisplayErrorMsg("Error: Timed out while filling FIFOs.");
							return false;
						}
					}
					// Any nonzero code, negative errors included, calls the finish step, but its
					// result replaces i only when i was 1, so i = -3 stays -3 and the method
					// returns false.
					if (Convert.ToBoolean(i))
					{
						int finish = FillNoSuspendFinish();
						if (i == 1)
							i = finish;
					}
				}
				// The return value reflects the error whether or not messages are shown.
				return !FADError(i, mShowMsg);
			}
			catch (Exception ex)
			{
				if (mShowMsg)
					DisplayErrorMsg(ex.Message);
				return false;
			}

		}

		/// <summary>
		/// A Length of 0 throws at data[0], and the catch returns an empty array.
		/// </summary>
		public int[] CaptureFIFO(int Length)
		{
			try
			{
				SetDeviceIndex(mDevIndex);
				int[] data = new int[Length];
				int err;
				// Passing data[0] by ref hands the native call the address of the array's first
				// element, so it writes up to Length ints straight into data.
				err = mCaptureDlg(ref data[0], Length, Convert.ToInt16(mChannel));
				// On a native error an empty array is returned, as on an exception.
				return FADError(err, mShowMsg) ? new int[0] : data;
			}
			catch (Exception ex)
			{
				if (mShowMsg)
					DisplayErrorMsg(ex.Message);
				return new int[0];
			}
		}

		/// <summary>
		/// The caller owns the buffer and sets the sample count by its length; an empty array
		/// throws at data[0] and gives false.
		/// </summary>
		public bool CaptureFIFO_Bytes(byte[] data)
		{
			try
			{
				SetDeviceIndex(mDevIndex);
				int err = CaptureFIFO_Bytes(ref data[0], data.Length, Convert.ToInt16(mChannel));
				return !FADError(err, mShowMsg);
			}
			catch (Exception ex)
			{
				if (mShowMsg)
					DisplayErrorMsg(ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Starts with LongInst 1, LSBFirst 0, SDOActive 1. For channels below 5 a successful init
		/// is followed by reading the parameters back, forcing SDOActive to 1 and initializing
		/// again with the read values. This method does not select the device index.
		/// </summary>
		public bool SPI_Initialize(short channel)
		{
			try
			{
				int err;
				SPIParameters param = new SPIParameters(1, 0, 1);
				err = SPI_InitFW(channel, ref param);
				if ((err == 1) && (channel < 5))
				{
					err = SPI_ReadChannelParam(ref param);
					if (err == 1)
					{
						param.SDOActive = 1;
						err = SPI_InitFW(channel, ref param);
					}
				}
				return !FADError(err, mShowMsg);
			}
			catch (Exception ex)
			{
				if (mShowMsg)
					DisplayErrorMsg(ex.Message);
				return false;
			}
		}

		public byte SPI_Read(short address)
		{
			try
			{
				int err;
				byte[] data = new byte[1];
				// The buffer starts at 0, and its byte is returned whatever FADError reports.
				err = SPI_Read(address, ref data[0], 1);
				FADError(err, mShowMsg);
				return data[0];
			}
			catch (Exception ex)
			{
				if (mShowMsg)
					DisplayErrorMsg(ex.Message);
				return 0;
			}
		}

		public bool SPI_Write(short address, byte data)
		{
			try
			{
				// Passing data by ref sends the address of this one-byte parameter.
				int err = SPI_Write(address, ref data, 1);
				return !FADError(err, mShowMsg);
			}
			catch (Exception ex)
			{
				if (mShowMsg)
					DisplayErrorMsg(ex.Message);
				return false;
			}
		}
		#endregion

		#region Internal methods

		/// <summary>
		/// Passing null stops all error display.
		/// </summary>
		public void SetNotify(IStatusNotify obj)
		{
			mSN = obj;
		}

		/// <summary>
		/// This returns true when the value is an error, and shows the message only when ShowMsg is
		/// set. Codes below 1 are errors.
		/// </summary>
		private bool FADError(int Value, bool ShowMsg)
		{
			if (TestError(Value) && ShowMsg)
			{
				// The native call writes the message text for this code into this 256-character
				// buffer.
				StringBuilder Buffer = new StringBuilder(256);
				GetErrorMessage(Value, Buffer);
				DisplayErrorMsg("Error " + Value.ToString() + " : " + Buffer.ToString());
			}
			return TestError(Value);
		}

		private void DisplayErrorMsg(string msg)
		{
			// Without a sink, nothing is shown and only return values reflect errors.
			if (mSN != null)
				mSN.SetMessage(new StatusMessage("FIFO4 Error -> " + msg, StatusConstants.Error));
		}
		#endregion

		#region Timer functions
		/// <summary>
		/// This function handles the timer elapsed event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mTmr_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Stopping clears Enabled, which the poll loop in FillFIFOs checks. The handler runs
			// on a thread-pool thread.
			mTmr.Stop();
		}

		private static bool TestError(int Value)
		{		
			// Only 1 is checked as the success code elsewhere; 0 and negatives are errors here,
			// and values above 1 also pass.
			return (Value < 1);
		}
		#endregion

		#region ToString
		public static string ToString(Type enumType, object Value)
		{
			// Only FIFOFillMode gets custom text; any other type uses the value's own ToString.
			if (enumType == typeof(FIFOFillMode))
				return FIFO4x.ToString((FIFOFillMode)Value);
			else
				return Value.ToString();
		}

		public static string ToString(FIFOFillMode Value)
		{
			switch (Value)
			{
				case FIFOFillMode.Suspend: 
					return "Suspend";
				case FIFOFillMode.NoSuspend:
					return "No Suspend";
				case FIFOFillMode.Poll:
					return "Poll";
				// Combined values such as NoSuspend | Poll (17) match no case and give an empty
				// string.
				default:
					return "";
			}
		}

		#endregion

		#region Utility Functins
		public static string[] FindDeviceNames()
		{
			string[] names;
			// FindDevices both searches and returns the count, and the names are then read by
			// index 0 through count - 1. A count of 0 or less gives an empty array.
			short count = FindDevices();
			if (count > 0)
			{
				names = new string[count];
				for (short i = 0; i <= Convert.ToInt16(count - 1); i++)
				{
					names[i] = GetDeviceNameOf(i);
				}
				return names;
			}
			else
				return new string[0];
		}

		public static string GetDeviceNameOf(short index)
		{
			// The native call writes the name into this 256-character buffer.
			StringBuilder name = new StringBuilder(256);
			GetDeviceNameOf(index, name);
			return name.ToString();
		}

		public static string GetDeviceName()
		{
			StringBuilder name = new StringBuilder(256);
			GetDeviceName(name);
			return name.ToString();
		}

		public static short SetDeviceName(string name)
		{
			// The native result is returned as it is, without going through FADError.
			return SetDeviceName(new StringBuilder(name));
		}

		public static short GetDeviceIndexOf(string name)
		{
			return GetDeviceIndexOf(new StringBuilder(name));
		}

		#endregion
	}
}
