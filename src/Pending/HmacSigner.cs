using System;

/// <summary>
/// HmacSigner as it stands in src/a3-neylb-sipbpy_k4aa35s0-go_k43ha_sv_Qna_2_vOg-05-29.cs (HMAC over
/// Sha1Hasher), which cannot compile yet; IteratedDeriveBytes needs it meanwhile. The step that
/// brings the real file in deletes this one.
/// </summary>
internal sealed class HmacSigner
{
  private readonly Sha1Hasher digest = new Sha1Hasher();
  private readonly int digestSize;
  private readonly int blockSize;
  private Sha1Hasher innerState;
  private Sha1Hasher outerState;
  private readonly byte[] inputPad;
  private readonly byte[] outputBuffer;

  public HmacSigner()
  {
    this.digestSize = this.digest.GetHashSize();
    this.blockSize = this.digest.GetBlockSize();
    this.inputPad = new byte[this.blockSize];
    this.outputBuffer = new byte[this.blockSize + this.digestSize];
  }

  /// <summary>
  /// Must run before Update or ComputeHash; until then innerState and outerState are null. Keys
  /// longer than one block are hashed first, so a key of blockSize + 1 bytes gives a
  /// digestSize-byte padded key.
  /// </summary>
  public void SetKey( byte[] key )
  {
    this.digest.Reset();
    int keyLength = key.Length;
    if( keyLength > this.blockSize )
    {
      this.digest.Update( key, 0, keyLength );
      this.digest.FinalizeInto( this.inputPad, 0 );
      keyLength = this.digestSize;
    }
    else
    {
      Array.Copy( key, 0, this.inputPad, 0, keyLength );
    }
    // Zero-fills the rest of the block so that the bytes of any earlier, longer key never leak
    // into this one.
    Array.Clear( this.inputPad, keyLength, this.blockSize - keyLength );
    Array.Copy( this.inputPad, 0, this.outputBuffer, 0, this.blockSize );
    // 54 and 92 are the HMAC ipad (0x36) and opad (0x5C) bytes, applied over the full block
    // length.
    XorWith( this.inputPad, this.blockSize, 54 );
    XorWith( this.outputBuffer, this.blockSize, 92 );
    // The outer state is copied out before the inner pad is fed in, because the digest itself goes
    // on to carry the inner chain.
    this.outerState = this.digest.Clone();
    this.outerState.Update( this.outputBuffer, 0, this.blockSize );
    this.digest.Update( this.inputPad, 0, this.inputPad.Length );
    this.innerState = this.digest.Clone();
  }

  public int HashSize()
  {
    return this.digestSize;
  }

  public void Update( byte[] input, int offset, int length )
  {
    this.digest.Update( input, offset, length );
  }

  public int ComputeHash( byte[] output, int offset )
  {
    // The inner hash is finalized into the tail of outputBuffer, just after the block-sized outer
    // pad that SetKey left in its head.
    this.digest.FinalizeInto( this.outputBuffer, this.blockSize );
    // Switches to the saved state that has already absorbed the outer pad, so only the inner
    // digest still needs feeding.
    this.digest.CopyFrom( this.outerState );
    this.digest.Update( this.outputBuffer, this.blockSize, this.digest.GetHashSize() );
    int length = this.digest.FinalizeInto( output, offset );
    // Clears the inner digest from the buffer; the outer pad in the first blockSize bytes is kept
    // for the next signature.
    Array.Clear( this.outputBuffer, this.blockSize, this.digestSize );
    // Resets to the keyed inner state, so the next Update calls start a fresh message under the
    // same key without calling SetKey again.
    this.digest.CopyFrom( this.innerState );
    return length;
  }

  private static void XorWith( byte[] buffer, int length, byte value )
  {
    for( int index = 0; index < length; index++ )
    {
      buffer[index] ^= value;
    }
  }
}
