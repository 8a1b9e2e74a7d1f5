// Stand-in della BCL di Xamarin.Android: Stream.Write(byte[]) (lì c'è tramite Write(ReadOnlySpan<byte>), in net48 no)
namespace System.IO
{
    public static class StreamExtensions
    {
        public static void Write(this Stream stream, byte[] buffer) => stream.Write(buffer, 0, buffer.Length);
    }
}
