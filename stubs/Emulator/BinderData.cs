// Stand-in for the robot-program emulator interface: the data area shared by the simulation and the emulated program.
using System.Collections.Generic;

public static class BinderData
{
    static readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();

    public static TPlatformType PlatformType { get; set; }
    public static TEmulatorState EmulatorState { get; set; }

    static BinderData()
    {
        Reset();
    }

    /// <summary>
    /// Forgets every channel and variable; no platform, program stopped.
    /// </summary>
    internal static void Reset()
    {
        channels.Clear();
        PlatformType = TPlatformType.None;
        EmulatorState = TEmulatorState.Stopped;
    }

    /// <summary>
    /// The one channel kept for (kind, index, field); created empty on first use.
    /// </summary>
    static Channel At(string kind, int index, string field)
    {
        string key = kind + "/" + index + "/" + field;
        Channel channel;
        if (!channels.TryGetValue(key, out channel))
        {
            channel = new Channel();
            channels.Add(key, channel);
        }
        return channel;
    }

    /// <summary>
    /// One integer value shared by the simulation and the program.
    /// </summary>
    public class Channel
    {
        int value;

        /// <summary>
        /// When set, reading <see cref="Value"/> fails with <see cref="BinderError.NoAccess"/>.
        /// </summary>
        public bool NoAccess { get; set; }

        public int Value
        {
            get
            {
                if (NoAccess)
                {
                    throw new BinderException(BinderError.NoAccess);
                }
                return value;
            }
            set { this.value = value; }
        }

        public void ReportDelta(int delta)
        {
            value += delta;
        }
    }

    /// <summary>
    /// A device's handler: its fields are the channels of its kind at its channel index.
    /// </summary>
    public abstract class Sensor
    {
        public readonly int channelIndex;

        protected Sensor(int channelIndex)
        {
            this.channelIndex = channelIndex;
        }

        protected Channel Field(string field)
        {
            return At(GetType().Name, channelIndex, field);
        }
    }

    public class AnalogSensor : Sensor
    {
        public AnalogSensor(int channelIndex) : base(channelIndex) { }

        public int Value
        {
            get { return Field("Value").Value; }
            set { Field("Value").Value = value; }
        }
    }

    public class LED : Sensor
    {
        public LED(int channelIndex) : base(channelIndex) { }

        public Channel Red { get { return Field("Red"); } }
        public Channel Green { get { return Field("Green"); } }
        public Channel Blue { get { return Field("Blue"); } }
    }

    public class DifferentialSensor : Sensor
    {
        public DifferentialSensor(int channelIndex) : base(channelIndex) { }

        public Channel Position { get { return Field("Position"); } }
        public Channel Rate { get { return Field("Rate"); } }
    }

    public class Gyro : DifferentialSensor
    {
        public Gyro(int channelIndex) : base(channelIndex) { }
    }

    public class IRSeeker : Sensor
    {
        public IRSeeker(int channelIndex) : base(channelIndex) { }

        public Channel Direction { get { return Field("Direction"); } }
        public Channel Strength1 { get { return Field("Strength1"); } }
        public Channel Strength2 { get { return Field("Strength2"); } }
        public Channel Strength3 { get { return Field("Strength3"); } }
        public Channel Strength4 { get { return Field("Strength4"); } }
        public Channel Strength5 { get { return Field("Strength5"); } }
    }

    /// <summary>
    /// A motor port: the power the emulated program sets, -100..100.
    /// </summary>
    public class Motor
    {
        public readonly int channelIndex;

        public Motor(int channelIndex)
        {
            this.channelIndex = channelIndex;
        }

        public Channel Power { get { return At("Motor", channelIndex, "Power"); } }
    }

    /// <summary>
    /// Program variables of one table; element i is variable i.
    /// </summary>
    public class Variable
    {
        readonly string table;

        public Variable(TBinderVariableKey key, int number)
        {
            table = "Variable." + key + "." + number;
        }

        public Channel this[int index]
        {
            get { return At(table, 0, index.ToString()); }
        }
    }
}
