// Stand-in for an LED driver (hardware) on a DALI bus or an NFC reader. It answers the forward
// frames of the DALI commands in the commands table from its state: queries answer from it,
// commands change it. Memory bank 0 holds its identity (read only), bank 2 its security: the
// access level (3), the password entry (4-7, a matching password raises the access level to OEM)
// and the OEM write protection flag (8, writable at OEM level); while that flag is set, bank 1 can
// only be written at OEM level. Other banks are kept as bytes; bank 3 holds the feature values
// (output current 700 mA, 1-10 V minimum dim level 10 % when new). Over DALI a bank from 1 on is
// written only after ENABLE WRITE MEMORY and while its lock byte (2) holds 0x55; an NFC reader
// reads and writes the banks directly (ReadMemory, WriteMemory).

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using CommLayer;
using CommLayerInterface;

namespace DaliCommunicationModule
{
    public class SimulatedDriver
    {
        public const byte NO_SHORT_ADDRESS = 0xFF;
        private const int QUERY_CONTENT_DTR0 = 152;
        private const int QUERY_CONTENT_DTR1 = 156;
        private const byte MAX_LEVEL = 254;
        private const byte PHYSICAL_MIN_LEVEL = 1;
        private const byte YES = 0xFF;
        private const byte DALI_VERSION = 0x08;
        private const byte DEVICE_TYPE_LED = 6;
        private const byte UNLOCKED = 0x55;
        private const int LOCK_BYTE = 2;
        private const int OEM_BANK = 1;
        private const int SECURITY_BANK = 2;
        private const int ACCESS_LEVEL_LOCATION = 3;
        private const int PASSWORD_LOCATION = 4;
        private const int OEM_WRITE_PROTECTION_LOCATION = 8;
        private const byte OEM_ACCESS_LEVEL = 1;

        private readonly byte[] _passwordEntry = new byte[4];
        private byte _securityLockByte;
        private bool _writeEnabled;

        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Version")]
        public string Version { get; set; }

        [XmlAttribute("TwelveNc")]
        public string TwelveNc { get; set; }

        [XmlAttribute("FirmwareVersion")]
        public string FirmwareVersion { get; set; }

        [XmlAttribute("HardwareVersion")]
        public string HardwareVersion { get; set; }

        [XmlAttribute("UniqueId", DataType = "hexBinary")]
        public byte[] UniqueId { get; set; }

        [XmlAttribute("ShortAddress")]
        public byte ShortAddress { get; set; }

        [XmlAttribute("ActualLevel")]
        public byte ActualLevel { get; set; }

        [XmlAttribute("MaxLevel")]
        public byte MaxLevel { get; set; }

        [XmlAttribute("MinLevel")]
        public byte MinLevel { get; set; }

        [XmlAttribute("PowerOnLevel")]
        public byte PowerOnLevel { get; set; }

        [XmlAttribute("Password", DataType = "hexBinary")]
        public byte[] Password { get; set; }

        [XmlAttribute("OemWriteProtected")]
        public bool OemWriteProtected { get; set; }

        [XmlElement("MemoryBank")]
        public List<SimulatedMemoryBank> MemoryBanks { get; set; } = new List<SimulatedMemoryBank>();

        /// <summary>
        /// Raised by a matching password; lost at power-up, like the data transfer registers.
        /// </summary>
        [XmlIgnore]
        public byte AccessLevel { get; private set; }

        [XmlIgnore]
        public byte Dtr0 { get; private set; }

        [XmlIgnore]
        public byte Dtr1 { get; private set; }

        /// <summary>
        /// The driver a bus gets when it has none.
        /// </summary>
        public static SimulatedDriver CreateDefault()
        {
            var luminaireBank = new byte[21];
            luminaireBank[0] = (byte)(luminaireBank.Length - 1);
            luminaireBank[LOCK_BYTE] = 0xFF;
            var featureBank = new byte[] { 10, 0, 0xFF, 0x02, 0xBC, 10, 0, 0, 0, 0, 0 };

            return new SimulatedDriver
            {
                Name = "LED driver 40 W programmable",
                Version = "1.0",
                TwelveNc = "100200300400",
                FirmwareVersion = "2.1",
                HardwareVersion = "1.0",
                UniqueId = new byte[] { 0x00, 0x17, 0x2A, 0x3B, 0x4C, 0x5D, 0x6E, 0x01 },
                ShortAddress = 0,
                ActualLevel = MAX_LEVEL,
                MaxLevel = MAX_LEVEL,
                MinLevel = PHYSICAL_MIN_LEVEL,
                PowerOnLevel = MAX_LEVEL,
                Password = new byte[] { 0x1A, 0x2B, 0x3C, 0x4D },
                MemoryBanks =
                {
                    new SimulatedMemoryBank { Number = OEM_BANK, Data = luminaireBank },
                    new SimulatedMemoryBank { Number = 3, Data = featureBank }
                }
            };
        }

        /// <summary>
        /// Handles a forward frame (address byte, opcode or data byte); returns the answer, or null
        /// when the driver does not answer. changed tells that kept state changed.
        /// </summary>
        public byte? Receive(byte[] frame, Commands commands, out bool changed)
        {
            changed = false;
            int cmdId;
            var addressByte = frame[0];
            if (addressByte >= DaliCommands.FIRST_SPECIAL_ADDRESS_BYTE && addressByte <= 0xCB && (addressByte & 1) == 1)
            {
                cmdId = DaliCommands.FIRST_SPECIAL_COMMAND + (addressByte - DaliCommands.FIRST_SPECIAL_ADDRESS_BYTE) / 2;
            }
            else if ((addressByte & 1) == 1 && IsAddressed(addressByte))
            {
                cmdId = frame[1];
            }
            else
            {
                return null;
            }

            if (commands.GetCommandType(cmdId) == null)
            {
                return null;
            }

            var data = frame[1];
            // Only the data transfer registers, their queries and memory writes keep writing enabled.
            if (cmdId != DaliCommands.DTR0 && cmdId != DaliCommands.DTR1 && cmdId != DaliCommands.WRITE_MEMORY_LOCATION
                && cmdId != QUERY_CONTENT_DTR0 && cmdId != QUERY_CONTENT_DTR1)
            {
                _writeEnabled = false;
            }

            var before = Snapshot();
            var answer = Execute(cmdId, data);
            changed = !before.SequenceEqual(Snapshot());
            return answer;
        }

        private byte? Execute(int cmdId, byte data)
        {
            switch (cmdId)
            {
                case 0: // OFF
                    ActualLevel = 0;
                    return null;
                case 5: // RECALL MAX LEVEL
                    ActualLevel = MaxLevel;
                    return null;
                case 6: // RECALL MIN LEVEL
                    ActualLevel = MinLevel;
                    return null;
                case DaliCommands.RESET:
                    ActualLevel = MAX_LEVEL;
                    MaxLevel = MAX_LEVEL;
                    MinLevel = PHYSICAL_MIN_LEVEL;
                    PowerOnLevel = MAX_LEVEL;
                    return null;
                case 42: // SET MAX LEVEL (DTR0)
                    MaxLevel = Math.Min(MAX_LEVEL, Math.Max(MinLevel, Dtr0));
                    if (ActualLevel > MaxLevel)
                    {
                        ActualLevel = MaxLevel;
                    }

                    return null;
                case 43: // SET MIN LEVEL (DTR0)
                    MinLevel = Math.Min(MaxLevel, Math.Max(PHYSICAL_MIN_LEVEL, Dtr0));
                    if (ActualLevel != 0 && ActualLevel < MinLevel)
                    {
                        ActualLevel = MinLevel;
                    }

                    return null;
                case 45: // SET POWER ON LEVEL (DTR0)
                    PowerOnLevel = Dtr0;
                    return null;
                case 128: // SET SHORT ADDRESS (DTR0): 0AAAAAA1b sets it, FFh deletes it
                    if (Dtr0 == NO_SHORT_ADDRESS)
                    {
                        ShortAddress = NO_SHORT_ADDRESS;
                    }
                    else if ((Dtr0 & 0x81) == 0x01)
                    {
                        ShortAddress = (byte)(Dtr0 >> 1);
                    }

                    return null;
                case DaliCommands.ENABLE_WRITE_MEMORY:
                    _writeEnabled = true;
                    return null;
                case 144: // QUERY STATUS
                    return (byte)((ActualLevel > 0 ? 0x04 : 0) | (ShortAddress == NO_SHORT_ADDRESS ? 0x40 : 0));
                case DaliCommands.QUERY_CONTROL_GEAR_PRESENT:
                    return YES;
                case 151: // QUERY VERSION NUMBER
                    return DALI_VERSION;
                case QUERY_CONTENT_DTR0:
                    return Dtr0;
                case 153: // QUERY DEVICE TYPE
                    return DEVICE_TYPE_LED;
                case QUERY_CONTENT_DTR1:
                    return Dtr1;
                case 160: // QUERY ACTUAL LEVEL
                    return ActualLevel;
                case 161: // QUERY MAX LEVEL
                    return MaxLevel;
                case 162: // QUERY MIN LEVEL
                    return MinLevel;
                case 163: // QUERY POWER ON LEVEL
                    return PowerOnLevel;
                case DaliCommands.READ_MEMORY_LOCATION:
                    return ReadMemoryLocation();
                case DaliCommands.DTR0:
                    Dtr0 = data;
                    return null;
                case DaliCommands.DTR1:
                    Dtr1 = data;
                    return null;
                case DaliCommands.WRITE_MEMORY_LOCATION:
                    return _writeEnabled ? WriteMemoryLocation(data) : null;
                default:
                    return null;
            }
        }

        private bool IsAddressed(byte addressByte)
        {
            if (addressByte >= 0xFE)
            {
                return true;
            }

            return addressByte < 0x80 && addressByte >> 1 == ShortAddress;
        }

        /// <summary>
        /// Answers the byte at DTR0 of bank DTR1 and moves DTR0 on.
        /// </summary>
        private byte? ReadMemoryLocation()
        {
            var bank = GetBank(Dtr1);
            if (bank == null || Dtr0 >= bank.Length)
            {
                return null;
            }

            return bank[Dtr0++];
        }

        /// <summary>
        /// Writes the byte at DTR0 of bank DTR1 and moves DTR0 on; answers the byte when written.
        /// </summary>
        private byte? WriteMemoryLocation(byte value)
        {
            var bank = GetBank(Dtr1);
            if (bank == null || Dtr0 >= bank.Length)
            {
                return null;
            }

            var location = Dtr0++;
            if (Dtr1 == 0)
            {
                return null;
            }

            var lockByte = Dtr1 == SECURITY_BANK ? _securityLockByte : bank[LOCK_BYTE];
            if (location == LOCK_BYTE)
            {
                if (Dtr1 == SECURITY_BANK)
                {
                    _securityLockByte = value;
                }
                else
                {
                    MemoryBanks.First(b => b.Number == Dtr1).Data[LOCK_BYTE] = value;
                }

                return value;
            }

            if (lockByte != UNLOCKED)
            {
                return null;
            }

            return Store(Dtr1, location, value);
        }

        /// <summary>
        /// Reads length bytes of a bank from offset on, as an NFC reader reads the memory; null
        /// when the bank does not reach that far.
        /// </summary>
        public byte[] ReadMemory(int bankNumber, int offset, int length)
        {
            var bank = GetBank(bankNumber);
            if (bank == null || offset + length > bank.Length)
            {
                return null;
            }

            return bank.Skip(offset).Take(length).ToArray();
        }

        /// <summary>
        /// Writes bytes into a bank from offset on, as an NFC reader writes the memory: without
        /// write enabling or lock byte, but under the same rules of the read-only bank 0, the
        /// security bank and the OEM write protection. Returns the bytes written, up to the first
        /// one refused.
        /// </summary>
        public byte[] WriteMemory(int bankNumber, int offset, byte[] data)
        {
            var written = new List<byte>();
            foreach (var value in data)
            {
                var bank = GetBank(bankNumber);
                var location = offset + written.Count;
                if (bank == null || location >= bank.Length || Store(bankNumber, location, value) == null)
                {
                    break;
                }

                written.Add(value);
            }

            return written.ToArray();
        }

        /// <summary>
        /// Stores a byte after the lock byte of a writable bank, where the security allows it;
        /// answers the byte when stored.
        /// </summary>
        private byte? Store(int bankNumber, int location, byte value)
        {
            if (bankNumber == 0 || location <= LOCK_BYTE)
            {
                return null;
            }

            if (bankNumber == SECURITY_BANK)
            {
                return WriteSecurity(location, value);
            }

            if (bankNumber == OEM_BANK && OemWriteProtected && AccessLevel < OEM_ACCESS_LEVEL)
            {
                return null;
            }

            MemoryBanks.First(b => b.Number == bankNumber).Data[location] = value;
            return value;
        }

        private byte? WriteSecurity(int location, byte value)
        {
            if (location >= PASSWORD_LOCATION && location < OEM_WRITE_PROTECTION_LOCATION)
            {
                _passwordEntry[location - PASSWORD_LOCATION] = value;
                // The last byte of the entry decides.
                if (location == OEM_WRITE_PROTECTION_LOCATION - 1)
                {
                    AccessLevel = _passwordEntry.SequenceEqual(Password) ? OEM_ACCESS_LEVEL : (byte)0;
                }

                return value;
            }

            if (location == OEM_WRITE_PROTECTION_LOCATION && AccessLevel >= OEM_ACCESS_LEVEL)
            {
                OemWriteProtected = value != 0;
                return value;
            }

            return null;
        }

        /// <summary>
        /// The bytes of a bank as read, or null when the driver has no such bank.
        /// </summary>
        private byte[] GetBank(int number)
        {
            switch (number)
            {
                case 0:
                    return IdentityBank();
                case SECURITY_BANK:
                    return new byte[]
                    {
                        OEM_WRITE_PROTECTION_LOCATION, 0, _securityLockByte, AccessLevel, 0, 0, 0, 0,
                        (byte)(OemWriteProtected ? 1 : 0)
                    };
                default:
                    return MemoryBanks.FirstOrDefault(b => b.Number == number)?.Data;
            }
        }

        /// <summary>
        /// Bank 0 as DALI lays it out: the 12NC in the GTIN place (3-8), firmware version (9-10),
        /// unique id (11-18), hardware version (19-20), DALI versions (21-23), units (24-26), and the
        /// device version in the first manufacturer location (27-28).
        /// </summary>
        private byte[] IdentityBank()
        {
            var bank = new byte[29];
            bank[0] = (byte)(bank.Length - 1);
            bank[2] = (byte)Math.Max(SECURITY_BANK, MemoryBanks.Select(b => b.Number).DefaultIfEmpty(0).Max());
            var twelveNc = long.Parse(TwelveNc);
            for (var i = 0; i < 6; i++)
            {
                bank[3 + i] = (byte)(twelveNc >> (8 * (5 - i)));
            }

            ParseVersion(FirmwareVersion).CopyTo(bank, 9);
            UniqueId.CopyTo(bank, 11);
            ParseVersion(HardwareVersion).CopyTo(bank, 19);
            bank[21] = DALI_VERSION;
            bank[22] = DALI_VERSION;
            bank[23] = 0xFF;
            bank[25] = 1;
            ParseVersion(Version).CopyTo(bank, 27);
            return bank;
        }

        private static byte[] ParseVersion(string version)
        {
            return version.Split('.').Select(byte.Parse).ToArray();
        }

        /// <summary>
        /// The kept state, to tell whether a frame changed it.
        /// </summary>
        private byte[] Snapshot()
        {
            return new[] { ShortAddress, ActualLevel, MaxLevel, MinLevel, PowerOnLevel, (byte)(OemWriteProtected ? 1 : 0) }
                .Concat(MemoryBanks.SelectMany(b => b.Data)).ToArray();
        }
    }
}
