// Stand-in for the webcam capture service (WebCamService.uWebCamCapture), for machines without a
// camera driver. Camera 0 gives 24-bit colour frames of a moving pattern, each GetBitMap a new one;
// any other index throws as a missing device does. Each pixel takes four bytes (B, G, R, unused),
// the layout in which Mono's libgdiplus reads a Format24bppRgb buffer that it does not own.
using System;
using System.Runtime.InteropServices;

namespace WebCamService
{
    public class uWebCamCapture : IDisposable
    {
        private readonly int width;
        private readonly int height;
        private readonly int stride;
        private IntPtr buffer;
        private int frame;
        private bool running;

        public uWebCamCapture(int devId, int frameRate, int width_, int height_)
        {
            if (devId != 0) throw new Exception("No video capture devices found at that index!");
            width = width_;
            height = height_;
            stride = width * 4;
            buffer = Marshal.AllocHGlobal(stride * height);
        }

        public int Width { get { return width; } }
        public int Height { get { return height; } }
        public int Stride { get { return stride; } }

        public void Start() { running = true; }
        public void Pause() { }
        public void Stop() { running = false; }

        /// <summary>Pointer to the next frame: diagonal bands that shift with every call.</summary>
        public IntPtr GetBitMap()
        {
            if (!running || buffer == IntPtr.Zero) throw new InvalidOperationException("The capture is not running");
            frame++;
            byte[] fila = new byte[stride];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    int v = (x + y + frame * 8) & 0xFF;
                    fila[x * 4] = (byte)v;
                    fila[x * 4 + 1] = (byte)(255 - v);
                    fila[x * 4 + 2] = (byte)(frame * 16);
                }
                Marshal.Copy(fila, 0, buffer + y * stride, stride);
            }
            return buffer;
        }

        public void Dispose()
        {
            running = false;
            if (buffer != IntPtr.Zero) Marshal.FreeHGlobal(buffer);
            buffer = IntPtr.Zero;
        }
    }
}
