using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace HeatMap_Calc
{
    /// <summary>
    /// Turns the recorded pointer samples (screen pixels, origin bottom left) into one transparent
    /// PNG of the screen's size in .\YOUR_RECORD per call: the heat map (_HM), the path between
    /// successive samples (_Line) or, for the third pass, the samples as dots (_Plot).
    /// </summary>
    public class Calc_Class
    {
        public void Calc(int[,] samples, int[] resolution, int count, int radius, bool heatMap, bool line, bool third, string date, string name)
        {
            int width = resolution[0];
            int height = resolution[1];
            count = Math.Min(count, samples.GetLength(0));
            // Image rows run top down, so y is flipped.
            PointF[] points = new PointF[count];
            for (int i = 0; i < count; i++)
            {
                points[i] = new PointF(samples[i, 0], height - 1 - samples[i, 1]);
            }
            using (Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb))
            {
                string suffix;
                if (heatMap)
                {
                    DrawHeatMap(bitmap, points, radius);
                    suffix = "_HM";
                }
                else
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.SmoothingMode = SmoothingMode.AntiAlias;
                        if (line)
                        {
                            if (count > 1)
                            {
                                graphics.DrawLines(new Pen(Color.FromArgb(220, 255, 60, 0), 3), points);
                            }
                            suffix = "_Line";
                        }
                        else
                        {
                            foreach (PointF p in points)
                            {
                                graphics.FillEllipse(Brushes.Red, p.X - 3, p.Y - 3, 6, 6);
                            }
                            suffix = "_Plot";
                        }
                    }
                }
                // Saved through a FileStream so the path is opened as the callers build it.
                using (FileStream stream = new FileStream(@".\YOUR_RECORD\" + date + name + suffix + ".png", FileMode.Create))
                {
                    bitmap.Save(stream, ImageFormat.Png);
                }
            }
        }

        /// <summary>
        /// Each pixel sums the weights 1 - distance / radius of the samples within radius; the sums,
        /// scaled by the largest, run from blue to red, and pixels with none stay transparent.
        /// </summary>
        private void DrawHeatMap(Bitmap bitmap, PointF[] points, int radius)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            float[] weights = new float[width * height];
            float max = 0;
            foreach (PointF p in points)
            {
                for (int y = Math.Max(0, (int)p.Y - radius); y <= Math.Min(height - 1, (int)p.Y + radius); y++)
                {
                    for (int x = Math.Max(0, (int)p.X - radius); x <= Math.Min(width - 1, (int)p.X + radius); x++)
                    {
                        float d = (float)Math.Sqrt((x - p.X) * (x - p.X) + (y - p.Y) * (y - p.Y));
                        if (d < radius)
                        {
                            weights[y * width + x] += 1 - d / radius;
                            max = Math.Max(max, weights[y * width + x]);
                        }
                    }
                }
            }
            int[] argb = new int[width * height];
            for (int i = 0; i < argb.Length; i++)
            {
                if (weights[i] > 0)
                {
                    // h runs 4 (blue) to 0 (red) through cyan, green and yellow.
                    float h = 4 * (1 - weights[i] / max);
                    int r = (int)(255 * Clamp01(2 - h));
                    int g = (int)(255 * Clamp01(Math.Min(h, 4 - h)));
                    int b = (int)(255 * Clamp01(h - 2));
                    argb[i] = (160 << 24) | (r << 16) | (g << 8) | b;
                }
            }
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
            for (int y = 0; y < height; y++)
            {
                Marshal.Copy(argb, y * width, data.Scan0 + y * data.Stride, width);
            }
            bitmap.UnlockBits(data);
        }

        private static float Clamp01(float v)
        {
            return Math.Max(0, Math.Min(1, v));
        }
    }
}
