/*
 * Creates a string-typed base whose text is the parameter name, then replaces ParameterType with
 * the given code, so numeric views read the raw value 0. Min, max and default are kept as untyped
 * objects and exposed read-only.
 */
namespace SelvaVio.Records.Parameter
{
    public class SEParamInfo : SEParam
    {
        public object Min
        {
            get { return _min; }
        }

        public object Max
        {
            get { return _max; }
        }

        public object Default 
        {
            get { return _defValue; }
        }

        object _min;
        object _max;
        object _defValue;

        public SEParamInfo(ushort index, string paramName, short paramType, object defaultVal, object max, object min)
            : base(index, paramName)
        {
            ParameterType = paramType;
            _min = min;
            _max = max;
            _defValue = defaultVal;
        }
    }

}
