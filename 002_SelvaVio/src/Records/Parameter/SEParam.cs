/*
 * Stores a typed parameter value in one raw 32-bit field, turned into unsigned, float or signed
 * views through the Utils helpers, with a separate string slot for the string type. ParameterType
 * is fixed by the constructor and selects the view that ValueConverted, Copy, SetValueConverted
 * and GetParamAsString use. SetConvertionRate sets a linear mapping: ValueConverted turns the raw
 * value into a*(raw/rate)+b rounded to two decimals, and SetValueConverted applies the inverse.
 * The default rate 1, a 1 and b 0 leave numbers unchanged apart from that rounding.
 */
using BellaZa.Common;
using System;

namespace SelvaVio.Records.Parameter
{
    public class SEParam 
    {
        public const int DATA_LENGTH_PARAM_NON_STRING = 6;

        /// <summary>
        /// Raw storage shared by all three numeric types; string parameters keep it at 0.
        /// </summary>
        private UInt32 _value = 0;
        public UInt32 ValueUInt32 
        {
            get { return _value; }
        }

        /// <summary>
        /// Holds text only for the string type; each numeric SetValue overload sets it back to
        /// null.
        /// </summary>
        private string _strValue = null;
        /// <summary>
        /// Conversion coefficients; rate and a are divisors in one direction or the other, so a 0
        /// in either yields infinity or NaN.
        /// </summary>
        private float _rate = 1f;
        private float _a = 1f;
        private float _b = 0f;
        
        public float ValueFloat
        {
            get { return Utils.UInt32AsFloat(_value); }
            set { _value = Utils.FloatAsUInt32(value); }
        }
        public int ValueInt32
        {
            get { return Utils.UInt32AsInt32(_value); }
            set { _value = Utils.Int32AsUInt32(value); }
        }
        public string ValueString
        {
            get { return _strValue; }
            set { _strValue = value; }
        }
        public double ValueConverted
        {
            get
            {
                double result = 0;
                // A STRING parameter, or any type outside the three numeric cases, matches no case
                // and leaves result at 0.
                switch ((ParamType)ParameterType)
                {
                    case ParamType.UINT32:
                        result = Convert.ToDouble(ValueUInt32);
                        break;
                    case ParamType.FLOAT:
                        result = Convert.ToDouble(ValueFloat);
                        break;
                    case ParamType.INT:
                        result = Convert.ToDouble(ValueInt32);
                        break;
                }

                // Values of the numeric types are scaled and rounded, whatever their sign; a string
                // stays 0. A rate of 0 gives infinity.
                if ((ParamType)ParameterType <= ParamType.INT)
                {
                    // Example: rate 10, a 2, b 1 and a raw UINT32 of 25 give 2 * (25 / 10) + 1 =
                    // 6, and after formatting and parsing this is 6.00. Both the format and the
                    // parse use the current culture, so they agree with each other.
                    result = _a * (result / _rate) + _b;
                    // 2 digits afte point.
                    result = Double.Parse(String.Format("{0:0.00}", result));
                }

                return result;
            }
        }
        
        
        private short _paramType;
        public short ParameterType
        {
            get { return _paramType; }
            // Protected so a subclass can replace the type code chosen by the base constructor, as
            // SEParamInfo does.
            protected set { _paramType = value; }
        }

        private ushort _index;
        public ushort Index
        {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// Each typed constructor stores the value in raw form, clears the string slot and sets
        /// ParameterType to match the overload. The conversion coefficients keep their defaults.
        /// </summary>
        public SEParam(ushort index, uint value) 
        {
            _index = index;
            _value = value;
            _strValue = null;

            _paramType = (short)ParamType.UINT32;
        }

        public SEParam(ushort index, float value)
        {
            _index = index;
            _value = Utils.FloatAsUInt32(value);
            _strValue = null;

            _paramType = (short)ParamType.FLOAT;
        }

        public SEParam(ushort index, int value)
        {
            _index = index;
            _value = Utils.Int32AsUInt32(value);
            _strValue = null;

            _paramType = (short)ParamType.INT;
        }

        public SEParam(ushort index, string value)
        {
            _index = index;
            _value = 0;
            _strValue = value;
            
            _paramType = (short)ParamType.STRING;
        }

        /// <summary>
        /// Parses value.ToString() by the given Type; float and int parsing follow the current
        /// culture and throw on bad text. A type outside the four leaves _value at 0, and
        /// ParameterType then becomes COUNT.
        /// </summary>
        public SEParam(ushort index, object value, Type type)
        {
            _index = index;
            _strValue = null;

            if (type.Equals(typeof(UInt32))) _value = UInt32.Parse(value.ToString());
            if (type.Equals(typeof(float))) _value = Utils.FloatAsUInt32(float.Parse(value.ToString()));
            if (type.Equals(typeof(int))) _value = Utils.Int32AsUInt32(int.Parse(value.ToString()));
            if (type.Equals(typeof(string)))
            {
                _value = 0;
                _strValue = value.ToString();
            }

            _paramType = (short)GetParamTypeByType(type);
        }

        /// <summary>
        /// The copy keeps the index, the type and the value, but not the conversion coefficients,
        /// which return to their defaults. A type outside the four cases returns null.
        /// </summary>
        public SEParam Copy()
        {
            SEParam par = null;
            switch ((ParamType)ParameterType)
            {
                case ParamType.UINT32:
                    par = new SEParam(Index, ValueUInt32);
                    break;
                case ParamType.FLOAT:
                    par = new SEParam(Index, ValueFloat);
                    break;
                case ParamType.INT:
                    par = new SEParam(Index, ValueInt32);
                    break;
                case ParamType.STRING:
                    par = new SEParam(Index, ValueString);
                    break;
            }
            return par;
        }

        /// <summary>
        /// The SetValue overloads overwrite the stored value but never change ParameterType, so the
        /// new value is later read through the view that the type selects.
        /// </summary>
        public void SetValue(UInt32 value)
        {
            _value = value;
            _strValue = null;
        }

        public void SetValue(float value)
        {
            _value = Utils.FloatAsUInt32(value);
            _strValue = null;
        }

        public void SetValue(int value)
        {
            _value = Utils.Int32AsUInt32(value);
            _strValue = null;
        }

        public void SetValue(string value)
        {
            _value = 0;
            _strValue = value;
        }

        /// <summary>
        /// The value is converted back to raw ((value - b) * rate / a, the inverse of
        /// ValueConverted), and the casts truncate toward zero. A string type is left unchanged.
        /// </summary>
        public void SetValueConverted(double value)
        {
            // Example: with rate 10, a 2 and b 1, a value of 6 gives (6 - 1) * 10 / 2 = 25, and
            // for a UINT32 the raw value becomes 25.
            value = (value - _b) * _rate / _a;
            switch ((ParamType)ParameterType)
            {
                case ParamType.UINT32:
                    // A computed 25.9 is stored as 25.
                    SetValue((uint)value);
                    break;
                case ParamType.FLOAT:
                    SetValue((float)value);
                    break;
                case ParamType.INT:
                    SetValue((int)value);
                    break;
            }
        }

        public void SetConvertionRate(float rate, float a, float b)
        {
            _rate = rate;
            _a = a;
            _b = b;
        }

        /// <summary>
        /// COUNT stands for "no match" and is returned for a null type or any type other than the
        /// four listed.
        /// </summary>
        public static ParamType GetParamTypeByType(Type type)
        {
            ParamType paramType = ParamType.COUNT;
            if (type == null)
                return paramType;

            if (type.Equals(typeof(UInt32)))
            {
                paramType = ParamType.UINT32;
            }
            else if (type.Equals(typeof(float)))
            {
                paramType = ParamType.FLOAT;
            }
            else if (type.Equals(typeof(int)))
            {
                paramType = ParamType.INT;
            }
            else if (type.Equals(typeof(string)))
            {
                paramType = ParamType.STRING;
            }
            return paramType;
        }

        public virtual string GetParamAsString()
        {
            return GetParamAsString(false);
        }

        /// <summary>
        /// A STRING parameter returns its text even when isConverted is true. The converted path
        /// formats the rounded double with the current culture.
        /// </summary>
        public virtual string GetParamAsString(bool isConverted)
        {
            string result = null;
            if ((ParamType)ParameterType == ParamType.STRING)
            {
                return ValueString;
            }

            if (isConverted)
            {
                result = ValueConverted.ToString();
            }
            else
            {
                switch ((ParamType)ParameterType)
                {
                    case ParamType.UINT32:
                        result = ValueUInt32.ToString();
                        break;
                    case ParamType.FLOAT:
                        result = ValueFloat.ToString();
                        break;
                    case ParamType.INT:
                        result = ValueInt32.ToString();
                        break;
                    case ParamType.STRING:
                        result = ValueString;
                        break;
                }
            }
            return result;
        }
    }
}
