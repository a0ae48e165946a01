// The TLS side of stubs/Web: the phone reaches the https addresses the code names through its proxy with
// CONNECT; the tunnel is answered here and TLS ends here with a self-signed certificate for the Weibo
// hosts, whose public part is written to TrustFile(port) for the phone to trust. Requests inside the
// tunnel go on to the same routes, with Request.IsHttps set.
using System;
using System.Buffers;
using System.IO;
using System.IO.Pipelines;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Connections;
using Microsoft.AspNetCore.Http.Features;

namespace StubWeb
{
    static class Tunnel
    {
        /// <summary>Where the certificate of the server on this port is written (the phone's side reads the same name).</summary>
        public static string TrustFile(int port)
        {
            return Path.Combine(Path.GetTempPath(), "tuan-web-" + port + ".crt");
        }

        public static X509Certificate2 NewCertificate(string[] hosts)
        {
            using (RSA key = RSA.Create(2048))
            {
                var request = new CertificateRequest("CN=stubs/Web", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var names = new SubjectAlternativeNameBuilder();
                foreach (string host in hosts) names.AddDnsName(host);
                request.CertificateExtensions.Add(names.Build());
                return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
            }
        }

        /// <summary>A connection that opens with CONNECT becomes a TLS tunnel; any other goes on as it came.</summary>
        public static async Task Handle(ConnectionContext connection, ConnectionDelegate next, X509Certificate2 certificate)
        {
            PipeReader input = connection.Transport.Input;
            while (true)
            {
                ReadResult read = await input.ReadAsync();
                ReadOnlySequence<byte> buffer = read.Buffer;
                string head = Encoding.ASCII.GetString(buffer.Slice(0, Math.Min(buffer.Length, 8192)).ToArray());
                int end = head.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (!"CONNECT ".StartsWith(head.Substring(0, Math.Min(8, head.Length)), StringComparison.Ordinal) || (end < 0 && read.IsCompleted))
                {
                    input.AdvanceTo(buffer.Start);
                    await next(connection);
                    return;
                }
                if (end < 0)
                {
                    input.AdvanceTo(buffer.Start, buffer.End);
                    continue;
                }
                // The host and port named after CONNECT are read past and never used. Unlike a
                // forwarding proxy, every tunnel ends at this server, whatever address it names.
                // The certificate lists only the Weibo hosts, so a client that checks names fails
                // the handshake for any other https host.
                input.AdvanceTo(buffer.GetPosition(end + 4));
                break;
            }
            await connection.Transport.Output.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection Established\r\n\r\n"));
            var tls = new SslStream(new PipeStream(connection.Transport));
            await tls.AuthenticateAsServerAsync(certificate);
            connection.Transport = new Pipe2(PipeReader.Create(tls), PipeWriter.Create(tls));
            connection.Features.Set<ITlsConnectionFeature>(new Tls());
            await next(connection);
        }

        sealed class Tls : ITlsConnectionFeature
        {
            public X509Certificate2 ClientCertificate { get; set; }
            /// <summary>
            /// The feature Kestrel's HTTPS middleware sets carries the client's certificate. This
            /// one has none: the handshake above asks the client for no certificate, so
            /// ClientCertificate stays null and this always returns null.
            /// </summary>
            public Task<X509Certificate2> GetClientCertificateAsync(CancellationToken cancellationToken) { return Task.FromResult<X509Certificate2>(null); }
        }

        sealed class Pipe2 : IDuplexPipe
        {
            public Pipe2(PipeReader input, PipeWriter output) { Input = input; Output = output; }
            public PipeReader Input { get; private set; }
            public PipeWriter Output { get; private set; }
        }

        /// <summary>The connection's two pipes as one stream, for SslStream.</summary>
        sealed class PipeStream : Stream
        {
            readonly Stream input, output;
            public PipeStream(IDuplexPipe pipe) { input = pipe.Input.AsStream(); output = pipe.Output.AsStream(); }
            public override bool CanRead { get { return true; } }
            public override bool CanWrite { get { return true; } }
            public override bool CanSeek { get { return false; } }
            public override int Read(byte[] buffer, int offset, int count) { return input.Read(buffer, offset, count); }
            public override ValueTask<int> ReadAsync(Memory<byte> buffer, CancellationToken token = default) { return input.ReadAsync(buffer, token); }
            public override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken token) { return input.ReadAsync(buffer, offset, count, token); }
            public override void Write(byte[] buffer, int offset, int count) { output.Write(buffer, offset, count); }
            public override ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken token = default) { return output.WriteAsync(buffer, token); }
            public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken token) { return output.WriteAsync(buffer, offset, count, token); }
            public override void Flush() { output.Flush(); }
            public override Task FlushAsync(CancellationToken token) { return output.FlushAsync(token); }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }
    }
}
