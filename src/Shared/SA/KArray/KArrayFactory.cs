/*
 * Creates and wraps KArrayFloat storage. The generic subclass takes an untyped object through the
 * base method and casts it to its own float storage type, so a wrong type throws
 * InvalidCastException.
 */
namespace Shared.SA.KArray
{
    public abstract class KArrayFactory
    {
        public abstract KArrayFloat AllocFloatArray(int size);

        public abstract KArrayFloat WrapFloatArray(object innerArray);
    }

    public abstract class KArrayFactory<TFloat, TDouble> : KArrayFactory
    {
        public abstract KArrayFloat WrapFloatArray(TFloat innerArray);

        public override KArrayFloat WrapFloatArray(object innerArray)
        {
            return WrapFloatArray((TFloat)innerArray);
        }
    }
}
