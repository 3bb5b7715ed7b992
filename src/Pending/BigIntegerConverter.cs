// The smallest form of BigIntegerConverter while src/rw.cs, which holds it, is left out of the build, so that
// HandlerRegistry compiles: it writes a BigInteger as BaseConverter does and reads none. It goes when that
// file comes in.
internal sealed class BigIntegerConverter : BaseConverter
{
}
