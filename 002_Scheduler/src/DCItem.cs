using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace Scheduler
{
    /// <summary>
    ///     聚合接口元素
    /// </summary>
    [XmlType(TypeName = "DCItem")]
    public class DcItem : ScheduleItem
    {
        /// <summary>
        ///     聚合接口类型
        /// </summary>
        public enum DcItemType
        {
            /// <summary>
            ///     读取指定 DC 单个地址数据
            /// </summary>
            Read,

            /// <summary>
            ///     写入指定 DC 单个地址数据
            /// </summary>
            Write,

            /// <summary>
            ///     校验指定 DC 单个地址数据
            /// </summary>
            Verify,

            /// <summary>
            ///     将源 DC 数据复制到目标 DC
            /// </summary>
            Copy
        }

        /// <summary>
        ///     DC 聚合数据
        /// </summary>
        private string _dc = string.Empty;

        /// <summary>
        ///     数据地址
        /// </summary>
        private string _field = string.Empty;

        /// <summary>
        ///     聚合接口类型
        /// </summary>
        private DcItemType _type;

        /// <summary>
        ///     配置的数据是否已正确解析
        /// </summary>
        private bool _dataCorrectlyParsed = true;

        /// <summary>
        ///     写入的数据
        /// </summary>
        private byte[] _data = new byte[1] { 0x00 };

        /// <summary>
        ///     写入的数据的字符串形式
        /// </summary>
        private string _dataString = "000000";

        /// <summary>
        ///     配置的数据的字节数
        /// </summary>
        private int _dataSize = 1;

        /// <summary>
        ///     Dc复制目标
        /// </summary>
        private string _toDc = string.Empty;

        /// <summary>
        ///     Dc复制目标地址
        /// </summary>
        private string _toField = string.Empty;

        /// <summary>
        ///     初始化集中器接口动作
        /// </summary>
        public DcItem()
        {
            // 提供无参数的构造函数，这是进行序列化操作所必需的
        }

        /// <summary>
        ///     聚合接口类型
        /// </summary>
        [XmlAttribute(AttributeName = "Type")]
        public DcItemType ItemType
        {
            get { return _type; }
            set
            {
                _type = value;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        /// <summary>
        ///     DC 聚合数据
        /// </summary>
        [XmlAttribute(AttributeName = "DC")]
        public string Dc
        {
            get { return _dc; }
            set
            {
                // Null becomes empty so that ToString and callers never see null.
                _dc = value ?? string.Empty;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        /// <summary>
        ///     数据地址
        /// </summary>
        [XmlAttribute(AttributeName = "Addr")]
        public string Field
        {
            get { return _field; }
            set
            {
                _field = value ?? string.Empty;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlAttribute(AttributeName = "ToDC")]
        public string ToDc
        {
            get => _toDc;
            set
            {
                _toDc = value ?? string.Empty;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlAttribute(AttributeName = "ToAddr")]
        public string ToField
        {
            get => _toField;
            set
            {
                _toField = value ?? string.Empty;
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        [XmlAttribute(AttributeName = "DataSize")]
        public int DataSize
        {
            get { return _dataSize; }
            set
            {
                // The data is re-parsed only when the size really changes, so earlier text is
                // converted again under the new size. Unlike the other setters, this one raises no
                // PropertyChanged.
                if (_dataSize != value)
                {
                    _dataSize = value;
                    ParseData();
                }
            }
        }

        [XmlAttribute(AttributeName = "Data")]
        public string Data
        {
            get { return _dataString; }
            set
            {
                // The string is stored even when parsing fails. It is then saved to XML as
                // entered, while DataArray still holds the previous block.
                _dataString = value;
                ParseData();
                InvokePropertyChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// This returns the internal array itself, not a copy.
        /// </summary>
        [XmlIgnore]
        public byte[] DataArray => _data;

        /// <summary>
        ///     是否显示内存分区相关的参数
        /// </summary>
        [XmlIgnore]
        public bool ShowMemoryBankDetails { get; set; }

        /// <summary>
        ///     为聚合接口动作生成一个描述性说明
        /// </summary>
        /// <returns>聚合接口动作的描述性说明</returns>
        public override string ToString()
        {
            // Without memory-bank details every activity shows only "R". With them, a read shows
            // as "RRead:<field>:<dc>".
            var text = "R";

            if (!ShowMemoryBankDetails)
            {
                return text;
            }

            text += ItemType.ToString();

            switch (ItemType)
            {
                case DcItemType.Read:
                    text = text + ":" + Field + ":" + Dc;
                    break;
                case DcItemType.Write:
                case DcItemType.Verify:
                    // Write and Verify show the entered data text, not the parsed bytes.
                    text = text + ":" + Field + ":" + Data;
                    break;
                case DcItemType.Copy:
                    text = text + ":" + Field + ":" + Dc + ":" + ToField + ":" + ToDc;
                    break;
                default:
                    text = text + ":" + Field;
                    break;
            }

            return text;
        }

        /// <summary>
        ///     配置的数据是否已正确解析
        /// </summary>
        public override bool IsValid() => _dataCorrectlyParsed;

        // 自定义私有方法

        /// <summary>
        ///     解析用户配置的数据
        /// </summary>
        private void ParseData()
        {
            // A byte list may hold at most _dataSize comma-separated values, so ParseWriteData
            // never indexes past the block. On this or any later failure, _data keeps its last
            // good value.
            if (_dataString.Contains(",") &&
                _dataString.Count(x => x == ',') + 1 > _dataSize)
            {
                _dataCorrectlyParsed = false;
                OnParseErrorOccured(string.Format(SchedulerResources.ParameterDataSizeExceeded, _dataSize));
                return;
            }

            // Bytes the input does not fill stay zero. For example, "1,2" with a size of 4 gives
            // 01 02 00 00.
            var data = new byte[_dataSize];

            // A comma selects the byte-list form. Any other text is read as one unsigned decimal
            // number spread across the whole block.
            if (_dataString.Contains(","))
            {
                if (!ParseWriteData(ref data))
                {
                    return;
                }
            }
            else
            {
                if (!ParseMultipleWriteData(ref data))
                {
                    return;
                }
            }

            _dataCorrectlyParsed = true;
            _data = data;
        }

        /// <summary>
        ///     解析用户配置的数据
        /// </summary>
        /// <param name="parsedData">已成功解析的数据块</param>
        /// <returns>数据格式是否正确</returns>
        private bool ParseWriteData(ref byte[] parsedData)
        {
            var sArray = _dataString.Split(new[] { ',' });

            for (var i = 0; i < sArray.Length; i += 1)
            {
                // Each token is tried as decimal first and only then as hex. So "10" gives 10, not
                // 0x10, while "1F" gives 0x1F.
                if (!byte.TryParse(sArray[i], out var singleValue))
                {
                    if (!byte.TryParse(sArray[i], System.Globalization.NumberStyles.HexNumber, null, out singleValue))
                    {
                        _dataCorrectlyParsed = false;
                        OnParseErrorOccured(string.Format(SchedulerResources.ParameterWriteIncorrectFormat, sArray[i]));
                        return false;
                    }

                    parsedData[i] = singleValue;
                }
                else
                {
                    parsedData[i] = singleValue;
                }
            }

            return true;
        }

        /// <summary>
        ///     解析用户配置的数据
        /// </summary>
        /// <param name="parsedData">已成功解析的数据块</param>
        /// <returns>数据格式是否正确</returns>
        private bool ParseMultipleWriteData(ref byte[] parsedData)
        {
            // ulong.TryParse without styles accepts only decimal, so hex text is rejected here.
            if (!ulong.TryParse(_dataString, out var value))
            {
                _dataCorrectlyParsed = false;
                OnParseErrorOccured(string.Format(SchedulerResources.ParameterWriteNotNumber, _dataString));
                return false;
            }

            // The value must fit in _dataSize bytes. For a size of 2, anything above 65535 is
            // refused.
            if (!CheckLengthOfParameter(value, out var maxValue))
            {
                _dataCorrectlyParsed = false;
                OnParseErrorOccured(string.Format(SchedulerResources.ParameterWriteIncorrectFormat2, _dataString,
                    maxValue));
                return false;
            }

            // GetBytes follows the machine's byte order. Reversing on little-endian hosts makes
            // the layout big-endian, so the most significant byte always comes first.
            var sourceArray = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(sourceArray);
            }

            // This keeps the last _dataSize bytes, which are the low-order ones. For example, 258
            // with a size of 2 gives 01 02. When _dataSize exceeds 8 the eight bytes fill the end
            // of the block and the bytes before them stay zero.
            var positiove = sourceArray.Length - _dataSize;

            if (positiove >= 0)
            {
                Array.Copy(sourceArray, positiove, parsedData, 0, _dataSize);
            }
            else
            {
                Array.Copy(sourceArray, 0, parsedData, -positiove, sourceArray.Length);
            }

            return true;
        }

        /// <summary>
        ///     检查 校验读取写入 输入的参数是否在范围以内。
        /// </summary>
        /// <returns><c>true</c>, 表示参数范围没有超出数据可承载的范围 <c>false</c> 否则</returns>
        private bool CheckLengthOfParameter(ulong value, out ulong maxValue)
        {
            // Bits at or above _dataSize*8 must be clear. For a size of 2 the mask is
            // 0xFFFFFFFFFFFF0000 and the maximum is 0xFFFF.
            var mask = ulong.MaxValue;
            // C# masks a ulong shift count to 6 bits, so shifting by 64 would leave the mask
            // unchanged. Sizes of 8 or more therefore use a zero mask, which accepts any value and
            // reports ulong.MaxValue as the maximum.
            mask = _dataSize >= 8 ? 0 : mask << (_dataSize * 8);

            maxValue = ~mask;

            return (value & mask) == 0;
        }

        /// <summary>
        ///     通知外界解析出错
        /// </summary>
        /// <param name="message">信息</param>
        private void OnParseErrorOccured(string message)
        {
            // The handler is copied to a local so that an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            var temp = DataParseErrorOccurred;

            if (temp == null)
            {
                return;
            }

            temp(this, new ParseErrorEventArgs(message));
        }

        public event EventHandler<ParseErrorEventArgs> DataParseErrorOccurred;
    }
}
