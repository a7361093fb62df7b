/*
 * The non-generic base lets callers hand over storage as object. The generic layer casts it to
 * TFloat or TDouble and forwards it to the typed overloads, so a mismatched storage type throws
 * InvalidCastException.
 */
namespace Common.KArray
{
    public abstract class KArrayFactory
    {
        public abstract KArrayFloat CreateFloatArray(object innerArray);
        public abstract KArrayDouble CreateDoubleArray(object innerArray);
    }

    public abstract class KArrayFactory<TFloat, TDouble> : KArrayFactory
    {
        public abstract KArrayFloat CreateFloatArray(TFloat innerArray);
        public abstract KArrayDouble CreateDoubleArray(TDouble innerArray);

        public override KArrayFloat CreateFloatArray(object innerArray)
        {
            return CreateFloatArray((TFloat)innerArray);
        }

        public override KArrayDouble CreateDoubleArray(object innerArray)
        {
            return CreateDoubleArray((TDouble)innerArray);
        }
    }
}
