/*
 * Captures data from an FPGA-based ADC evaluation board with the samples of several channels
 * interleaved in one stream, falling back to the base class's segmented capture when the board
 * reports that format. OnStartCapture validates the request, then ResetCapture sizes each source
 * against the block RAM, SRAM or SDRAM depth and queues one Channel per source. CaptureData
 * repeatedly calls FillFifos, which picks a power-of-two channel mode, programs the FPGA and fills
 * the FIFOs, then splits each returned byte stream into per-channel buffers. The parsed signals
 * are stored in m_signal_lists, and the Capture override returns them per source.
 */
namespace RALDAREN.ADC.Device
{
    using DortaTor.Common;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime;
    using System.Windows.Forms;

    public abstract class ADCStandardFPGAInterleaved : ADCStandardFPGA
    {
        /// <summary>
        /// Largest scaled word count of any queued source; each FIFO fill and each per-channel
        /// SDRAM size uses this value.
        /// </summary>
        private int m_capture_size;
        /// <summary>
        /// Channels still waiting to be captured; FillFifos dequeues them one batch at a time.
        /// </summary>
        private Queue<Channel> m_channels = new Queue<Channel>();
        /// <summary>
        /// Words available per channel, taken from BRAM, SRAM or SDRAM by ResetCapture;
        /// GetCaptureMode halves the mode until mode times m_capture_size fits in it.
        /// </summary>
        private long m_capture_depth;
        /// <summary>
        /// Latches the mode chosen by the first SetCaptureMode call so later batches reuse it;
        /// ResetCapture clears it.
        /// </summary>
        private bool m_is_set_capture_mode;
        /// <summary>
        /// Parsed results keyed by source ID, filled by CaptureData and returned by Capture.
        /// </summary>
        private Dictionary<int, IList> m_signal_lists = new Dictionary<int, IList>();
        private bool m_sdram_capture;

        /// <summary>
        /// Flags methods to default to all channels interleaved
        /// </summary>
        protected bool default_interleaved_canvas;

        #region helper class
        /// <summary>
        /// One source to capture: its source ID and its length in words after complex doubling and
        /// bus-width scaling.
        /// </summary>
        public class Channel
        {
            public Channel(byte id, int length)
            {
                this.Id = id;
                this.Length = length;
            }
            public byte Id { get; private set; }
            public int Length { get; private set; }
        }
        #endregion

        #region enums
        public enum OutputInterfaceMode
        {
            /// <summary>
            /// CMOS
            /// </summary>
            Parallel,
            JESD204B
        }
        protected enum BusWidth : uint
        {
            BusWidth_16 = 16,
            BusWidth_18 = 18,
            BusWidth_24 = 24,
            BusWidth_32 = 32,
        }

        protected enum CaptureFormat
        {
            Interleaved,
            Segmented
        }
        #endregion

        #region constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The friendly name of the device.</param>
        /// <param name="device_id">The unique id of the device as set in the hardware register.</param>
        /// <param name="program_method">The method to be used to program the FPGA.</param>
        protected ADCStandardFPGAInterleaved(string name, int device_id, DeviceProgramMethod program_method)
            : base(name, device_id, program_method)
        {
            // Default SPI setup and a 16-bit bus; setDataBusWidth can later replace the bus width
            // with what the FPGA reports.
            this.SpiParameters = new HadBoardApi.HadSpiParameters(0x1, 0, 1);
            this.SpiAddressWidth = 15;
            this.DataCaptureFormat = CaptureFormat.Interleaved;
            this.DataBusWidth = BusWidth.BusWidth_16;
            this.IsDualLink = false;
        }
        protected ADCStandardFPGAInterleaved(string name, int device_id)
            : this(name, device_id, DeviceProgramMethod.SPI) { }
        protected ADCStandardFPGAInterleaved(string name)
            : this(name, -1, DeviceProgramMethod.None) { }
        #endregion

        #region properties
        protected CaptureFormat DataCaptureFormat { get; set; }
        protected BusWidth DataBusWidth { get; set; }
        protected OutputInterfaceMode DriverOutputMode { get; set; }
        protected bool IsDualLink { get; set; }
        protected bool SDRAMCaptureEnable { get; set; }
        #endregion

        protected override void OnStartCapture(RALDAREN.Signal.Capture.CaptureListEventArgs e)
        {
            ADCEvalC evalBoard = this.Board as ADCEvalC;
            if (evalBoard == null)
            {
                return;
            }
            // Bit 4 of FPGA register 0x4A selects the format: 0 means segmented, 1 means
            // interleaved.
            if (this.ReadFpgaRegister(0x4A, 8)[4] == (BitVector)0)
                this.DataCaptureFormat = CaptureFormat.Segmented;
            else
                this.DataCaptureFormat = CaptureFormat.Interleaved;
            // SDPH1 boards always use the segmented path, whatever the register says.
            if (evalBoard.BoardType == ADCEvalBase.EvalBoardType.SDPH1)
            {
                this.DataCaptureFormat = CaptureFormat.Segmented;
            }
            // Segmented capture is handed entirely to the base class, so none of the steps below
            // run for it.
            if (this.DataCaptureFormat == CaptureFormat.Segmented)
            {
                base.OnStartCapture(e);
                return;
            }
            this.RaiseOnStartCapture(e);

            this.checkI2Cwrite();

            // The order matters: the format check runs first, ResetCapture then sizes and queues
            // the channels, and CaptureData consumes that queue.
            this.ValidateCaptureSetup(e);
            this.ResetCapture(e);

            this.WriteFpgaCaptureOptions();

            this.CaptureData(e);
        }
        protected override IList Capture(RALDAREN.Signal.SourceHeader source, IList signals)
        {
            // Source ID 0xFFFF is routed to the debug capture before any interleaved handling.
            if (source.SourceID == 0xFFFF)
            {
                return this.CaptureDebugSource(source);
            }

            if ((this.Board is ADCEvalC) && (this.DataCaptureFormat == CaptureFormat.Interleaved))
            {
                // Returns the list that CaptureData built earlier; it throws if CaptureData
                // produced nothing for this source.
                return this.m_signal_lists[source.SourceID];
            }

            return base.Capture(source, signals);
        }

        protected override long captureBytesSize(long captureWords)
        {
            // Only the 18-bit bus changes the byte count. For example, 100 words gives ceil(100 ×
            // 2.2857… / 2) = ceil(114.29) = 115 bytes.
            if (this.DataBusWidth == BusWidth.BusWidth_18)
                return (long)System.Math.Ceiling((float)captureWords * 2.2857142857142856 / 2);
            else
                return base.captureBytesSize(captureWords);
        }
        protected void setDataBusWidth()
        {
            // Register 0x4F holds two widths, each stored minus one: the bus width in bits 3–0 and
            // the driver width in bits 7–4.
            BitVector dp_pins = this.ReadFpgaRegister(0x4F, 8);
            int busWidth = (int)dp_pins[3, 0] + 1;
            int driverWidth = (int)dp_pins[7, 4] + 1;
            // The product picks the enum. For example, nibbles 8 and 1 give 9 × 2 = 18, so the
            // width becomes BusWidth_18. Any product not listed falls back to 16.
            switch (busWidth * driverWidth)
            {

                case 16:
                    this.DataBusWidth = BusWidth.BusWidth_16;
                    break;

                case 18:
                    this.DataBusWidth = BusWidth.BusWidth_18;
                    break;
                case 24:
                    this.DataBusWidth = BusWidth.BusWidth_24;
                    break;

                case 32:
                    this.DataBusWidth = BusWidth.BusWidth_32;
                    break;
                default:
                    this.DataBusWidth = BusWidth.BusWidth_16;
                    break;
            }
        }
        protected int GetBusWidthScaleFactor()
        {
            // Rounds the width up to multiples of 16: 16 gives 1, and 18, 24 and 32 all give 2.
            // Capture lengths are multiplied by this value.
            return (int)System.Math.Ceiling((double)(UInt32)this.DataBusWidth / 16);
        }
        protected virtual bool IsCaptureModeSupported(ChannelCount c)
        {
            // Only the device's full channel count or single-channel mode counts as supported.
            // Derived classes may widen this.
            return (this.DeviceChannelCount == c) || (ChannelCount.Single == c);
        }

        private void ResetCapture(RALDAREN.Signal.Capture.CaptureListEventArgs e)
        {
            long sdramWords = 0;
            long captureSizeWrds = 0;

            this.m_channels.Clear();

            m_signal_lists.Clear();

            // A zero from GetBramSize falls back to the BramSize property.
            this.m_capture_depth = (this.GetBramSize() == 0) ? this.BramSize : this.GetBramSize();

            this.m_capture_size = 0;

            this.m_is_set_capture_mode = false;
            this.m_sdram_capture = false;

            if (this.Board is ADCEvalC)
            {
                ADCEvalC timeToolIntfc = (ADCEvalC)this.Board;

                timeToolIntfc.IsRamOverrideEnabled = false;
                timeToolIntfc.Channel = ADCEvalBase.FIFOChannel.B;
                // Capturing through RAM replaces the BRAM depth with the SRAM depth, and a zero
                // depth is rejected.
                if (timeToolIntfc.UseRAM)  // we are capturing to use RAM 
                {
                    this.m_capture_depth = (this.GetSramSize() == 0) ? this.SramSize : this.GetSramSize();
                    if (this.m_capture_depth == 0)
                    {
                        throw new InvalidOperationException("The FPGA program does not support data capture using SRAM.");
                    }
                }
            }

            if (this.SDRAMCaptureEnable)
            {
                if (this.Board is ADCEvalC)
                {
                    ADCEvalC timeToolIntfc = (ADCEvalC)this.Board;

                    // SDRAM is used only on ADS7V1 and ADS7V2 boards; on any other board
                    // sdramWords stays 0 and no switch to SDRAM happens.
                    if ((timeToolIntfc.BoardType == ADCEvalBase.EvalBoardType.ADS7V1) || (timeToolIntfc.BoardType == ADCEvalBase.EvalBoardType.ADS7V2))
                    {
                        sdramWords = this.GetSDRAMSize();
                    }
                }
            }


            // True only for a 16-bit bus, where the scale factor is 1.
            bool busFlag = (1 == this.GetBusWidthScaleFactor());
            bool complexFlag = false;

            foreach (RALDAREN.Signal.SourceHeader sh in e.Headers)
            {
                int max_header_length = 0;
                int length = 0;

                // Complex signals need twice the words, and wider buses multiply by the scale
                // factor. For example, 4096 complex samples on a 24-bit bus need 4096 × 2 × 2 =
                // 16384 words.
                foreach (RALDAREN.Signal.SignalHeader header in sh.SignalHeaders)
                {
                    length = header.Length;
                    if (this.GetFormat(header) == RALDAREN.Signal.SignalFormat.Complex)
                    {
                        complexFlag = true;
                        length *= 2;
                    }
                    length *= this.GetBusWidthScaleFactor();
                    max_header_length = System.Math.Max(max_header_length, length);
                }

                // The first source that overflows the current depth switches the whole capture to
                // SDRAM once; later sources keep that depth.
                if ((max_header_length > m_capture_depth) && (sdramWords != 0) && !m_sdram_capture)
                {
                    m_capture_depth = sdramWords;
                    m_sdram_capture = true;
                }

                if (m_capture_depth < max_header_length)
                {
                    string message = string.Format("Capture size {0} exceeds available capture depth {1}.", max_header_length, m_capture_depth);

                    // complexFlag is never reset inside the loop, so a complex signal in an
                    // earlier source also adds its note to a later source's message.
                    if (complexFlag | busFlag)
                    {
                        if (complexFlag)
                        {
                            message += "\nComplex data formats require 2x the selected buffer size.";
                        }
                        if (busFlag)
                        {
                            message += "\nBus widths > 16 require 2x the selected buffer size.";
                        }
                    }
                    throw new System.ArgumentException(message);
                }

                this.m_channels.Enqueue(new Channel((byte)sh.SourceID, max_header_length));
                this.m_capture_size = System.Math.Max(this.m_capture_size, max_header_length);

                // With SDRAM active, the SDRAM is resized after each source for the current mode
                // times the largest size, and its returned depth replaces m_capture_depth.
                if (m_sdram_capture)
                {
                    captureSizeWrds = m_capture_size * this.GetCaptureMode(m_channels);
                    this.m_capture_depth = initializeCaptureSDRAM(captureSizeWrds);
                }
                else
                {
                    resetSDRAMCapture();
                }
            }
        }
        protected virtual void SetCaptureMode(IList filled)
        {
            BitVector bv_capA = new BitVector(8, 0);
            BitVector bv_capB = new BitVector(8, 0);


            // The mode is picked from the size of the first batch only. Counts are rounded up to
            // Single, Dual, Quad, Octal or Hex, and zero leaves CaptureMode unchanged.
            if (!m_is_set_capture_mode)
            {
                switch (filled.Count)
                {
                    case 0:
                        break;

                    case 1:
                        this.CaptureMode = ChannelCount.Single;
                        break;

                    case 2:
                        this.CaptureMode = ChannelCount.Dual;
                        break;

                    case 3:
                    case 4:
                        this.CaptureMode = ChannelCount.Quad;
                        break;

                    case 5:
                    case 6:
                    case 7:
                    case 8:
                        this.CaptureMode = ChannelCount.Octal;
                        break;

                    default:
                        this.CaptureMode = ChannelCount.Hex;
                        break;
                }
                m_is_set_capture_mode = true;
            }


            // These comparisons rely on the ChannelCount ordering. Below Octal, each channel ID is
            // written into a nibble: capA holds channels 0 and 1, capB holds channels 2 and 3.
            // From Octal up, both registers stay 0.
            if (this.CaptureMode < ChannelCount.Octal)
            {
                if (this.CaptureMode >= ChannelCount.Single)
                {
                    bv_capA[3, 0] = (BitVector)((Channel)filled[0]).Id;
                }
                if ((this.CaptureMode >= ChannelCount.Dual) && (filled.Count > 1))
                {
                    bv_capA[7, 4] = (BitVector)((Channel)filled[1]).Id;
                }
                if ((this.CaptureMode >= ChannelCount.Quad) && (filled.Count > 2))
                {
                    bv_capB[3, 0] = (BitVector)((Channel)filled[2]).Id;

                    if (filled.Count > 3)
                    {
                        bv_capB[7, 4] = (BitVector)((Channel)filled[3]).Id;
                    }
                }
            }

            // The base capture mode is written first, then the channel-select registers 0x04 and
            // 0x05.
            base.WriteFpgaCaptureMode();
            this.WriteFpgaRegister(0x04, (byte)bv_capA, 8);
            this.WriteFpgaRegister(0x05, (byte)bv_capB, 8);
        }
        private IList FillFifos()
        {
            ArrayList filled = new ArrayList();
            int mode = 0;

            // After the first batch, the latched mode fixes the batch size, so no further padding
            // happens.
            if (m_is_set_capture_mode) mode = (int)this.CaptureMode;
            else mode = this.GetCaptureMode(m_channels);

            // For the first batch only, a queue shorter than the mode is padded with unused source
            // IDs so the FPGA gets a full set.
            if (!m_is_set_capture_mode && m_channels.Count < mode)
                m_channels = this.AdjustChannels(m_channels, mode);

            while ((mode > 0) && (m_channels.Count > 0))
            {
                filled.Add(m_channels.Dequeue());
                mode--;
            }

            if (filled.Count > 0)
            {
                // Channels are sorted by ID so that the register nibbles and the interleave order
                // in the returned stream follow ascending source ID.
                filled = new ArrayList(filled.Cast<Channel>().OrderBy(ch => ch.Id).ToList());
                this.SetCaptureMode(filled);
                // Each FIFO is filled with the largest per-source size, so shorter sources are
                // captured to that length as well.
                base.Fill(this.m_capture_size);
            }
            return filled;
        }
        private int GetCaptureMode(Queue<Channel> channels)
        {
            // Defaults to the last declared ChannelCount, which is used when the rounded channel
            // count is not supported.
            ChannelCount value = Enum.GetValues(typeof(ChannelCount)).Cast<ChannelCount>().Last();
            int ChannelMode = channels.Count;
            // Rounds the queue length up to a power of two: 3 becomes 4 and 5 becomes 8, while 0,
            // 1 and 2 are kept.
            while (!((ChannelMode == 0) || ((ChannelMode & (ChannelMode - 1)) == 0)))
            {
                //  Find the smallest power of 2 which is not less than the specified  
                //  integer. The smallest integer power of 2 greater than or equal to  
                //  "Num" is given by: 2^[log2(Num)] when "Num" is a power of 2 and is  
                //  given by: 2^[(int) log2(Num) + 1] when "Num" is not a power of 2. 

                ChannelMode++;
            }

            if (this.IsCaptureModeSupported((ChannelCount)ChannelMode))
            {
                value = (ChannelCount)ChannelMode;
            }

            // Each step first snaps value to a supported mode, then halves it while the total
            // still overflows. For example, 3 channels on a quad device with size 4096 and depth
            // 8192: 4 × 4096 > 8192 gives 2, which is unsupported, so 1, and 4096 fits.
            for (value = (ChannelCount)this.ValidateCaptureMode((int)value); ((int)value * m_capture_size) > m_capture_depth; value = (ChannelCount)this.ValidateCaptureMode((int)value))
            {
                value = (ChannelCount)((int)value / 2);
            }

            // With the interleaved-canvas flag set, the rounded count is returned even if it does
            // not fit the depth or is not supported.
            if (this.default_interleaved_canvas)
                value = (ChannelCount)ChannelMode;

            return (int)value;
        }
        private bool ValidateCaptureSetup(RALDAREN.Signal.Capture.CaptureListEventArgs e)
        {
            RALDAREN.Signal.SignalFormat format = 0;

            for (int i = 0; i < e.Headers.Count; i++)
            {
                // The reference format comes from the first source's signals, the last one read
                // wins, and every signal of a later source must match it. The result is always
                // true and is not used by OnStartCapture.
                foreach (RALDAREN.Signal.SignalHeader header in (e.Headers[i] as RALDAREN.Signal.SourceHeader).SignalHeaders)
                {
                    if (i == 0)
                    {
                        format = this.GetFormat(header);
                    }
                    else if (this.GetFormat(header) != format)
                    {
                        throw new System.ArgumentException("Cannot handle mixed capture mode of Real and Complex (DDC) data.");
                    }
                }
            }
            return true;
        }
        private int ValidateCaptureMode(int captureMode)
        {
            // Halves the mode until it is supported. For example, 8 on a quad device goes 8 → 4;
            // it throws once the mode reaches 0.
            while (!IsCaptureModeSupported((ChannelCount)captureMode))
            {
                captureMode = captureMode / 2;
                if (0 == captureMode)
                {
                    throw new Exception("No Valid support mode found.");
                }
            }
            return captureMode;
        }
        private Queue<Channel> AdjustChannels(Queue<Channel> filled, int count)
        {
            // Walks the SourceID values in declaration order and takes IDs not already queued.
            Array source_ids = Enum.GetValues(typeof(ADCStandardFPGA.SourceID));
            var share_source = new List<Channel>();
            SourceID start_id = SourceID.A;
            foreach (Channel channel in filled)
            {
                share_source.Add(channel);
                // If any queued ID is 16 or more, padding starts at DDC0 instead of A.
                if (channel.Id >= 16) start_id = SourceID.DDC0;
            }

            foreach (SourceID id in source_ids)
            {
                if (!share_source.Any(ch => ch.Id == (int)id) && (int)id >= (int)start_id)
                {
                    // Padding channels get the shared capture size and are added to the same
                    // queue, which is also returned.
                    filled.Enqueue(new Channel((byte)id, m_capture_size));
                }
                // Checked after each value, so filling stops as soon as the requested count is
                // reached.
                if (filled.Count == count) break;
            }
            return filled;
        }
        private void CaptureData(RALDAREN.Signal.Capture.CaptureListEventArgs e)
        {
            bool busScale = (1 == this.GetBusWidthScaleFactor());
            Dictionary<byte, byte[]> buffers = new Dictionary<byte, byte[]>();

            while (true)
            {
                // Each pass captures one batch; an empty batch means the queue has been drained.
                IList filled = this.FillFifos();
                if (filled.Count == 0) break;

                // The byte count covers every channel in the batch at the shared capture size, as
                // converted by the parser.
                int length = (int)GetByteLength((uint)this.ParserID, 0, 0, (uint)(filled.Count * this.m_capture_size));
                byte[] input = new byte[length];

                if (!this.UseTestDataFile)
                {
                    this.CheckStaticFPGAErrors();
                    input = this.Capture(length);
                    this.CheckDynamicErrors();
                }
                else
                {
                    // The test file holds one decimal byte value per line; reading stops at the
                    // end of the file or after length bytes.
                    using (StreamReader sr = new StreamReader(this.TestDataFile))
                    {
                        String datarow;
                        int count = 0;
                        while ((datarow = sr.ReadLine()) != null)
                        {
                            input[count] = (byte)Convert.ToInt32(datarow.Trim());
                            if (count + 1 == length) break;
                            count++;
                        }
                    }
                }
                foreach (Channel channel in filled)
                {
                    // Each channel receives an equal share of the stream. A later batch with the
                    // same ID replaces the earlier buffer.
                    buffers[channel.Id] = new byte[input.Length / filled.Count];
                }

                int input_index = 0;
                int byte_index = 0;
                // Bytes per channel per round: 2 by default, 4 for complex data on a 16-bit bus or
                // real data on a wider bus, and 8 for complex data on a wider bus. For example,
                // with two real channels on 16 bits, the stream a0 a1 b0 b1 a2 a3 gives A the
                // bytes a0 a1 a2 a3.
                int word_count = 2;
                while (input_index < input.Length)
                {
                    foreach (Channel channel in filled)
                    {
                        buffers[channel.Id][byte_index] = input[input_index++];
                        buffers[channel.Id][byte_index + 1] = input[input_index++];
                        if (((this.DataSignalFormat == RALDAREN.Signal.SignalFormat.Complex) && busScale) ||
                            ((this.DataSignalFormat == RALDAREN.Signal.SignalFormat.Real) && !busScale))
                        {
                            buffers[channel.Id][byte_index + 2] = input[input_index++];
                            buffers[channel.Id][byte_index + 3] = input[input_index++];
                            word_count = 4;
                        }
                        else if ((this.DataSignalFormat == RALDAREN.Signal.SignalFormat.Complex) && !busScale)
                        {
                            buffers[channel.Id][byte_index + 2] = input[input_index++];
                            buffers[channel.Id][byte_index + 3] = input[input_index++];
                            buffers[channel.Id][byte_index + 4] = input[input_index++];
                            buffers[channel.Id][byte_index + 5] = input[input_index++];
                            buffers[channel.Id][byte_index + 6] = input[input_index++];
                            buffers[channel.Id][byte_index + 7] = input[input_index++];
                            word_count = 8;
                        }
                    }
                    byte_index += word_count;
                }
            }

            foreach (RALDAREN.Signal.SourceHeader sh in e.Headers)
            {
                ArrayList outputs = new ArrayList();

                foreach (RALDAREN.Signal.SignalHeader header in sh.SignalHeaders)
                {
                    RALDAREN.Signal.SignalFormat format = this.GetFormat(header);
                    // The parse length is scaled by the bus factor to match the stored buffer,
                    // while CreateData still receives the original header.
                    int length = header.Length * this.GetBusWidthScaleFactor();
                    RALDAREN.Signal.SignalHeader sgnlHeader = new RALDAREN.Signal.SignalHeader(header.Name, header.Key, length);
                    int[] output = this.Parse(sgnlHeader, format, buffers[(byte)sh.SourceID], buffers[(byte)sh.SourceID].Length);
                    outputs.Add(this.CreateData(header, output, format, this.GetSampleFrequency(header), this.GetResolution(header), this.GetAlignment(header)));
                }

                // Only requested sources are stored here; buffers belonging to padding channels
                // are discarded.
                this.m_signal_lists[sh.SourceID] = outputs;
            }
        }
    }
}
