/*
 * Packs channels in the 0–1 range into one 24-bit integer, returned as a float: four 6-bit fields,
 * three 8-bit fields or two 12-bit fields. The first argument always goes in the lowest bits. The
 * largest result is 2^24 − 1, which a float's 24-bit significand holds exactly, so the packed
 * integer survives the conversion.
 */
using UnityEngine;

public static class Packer {
    // x,y,z,w : 0.0 ～ 1.0
    // 6:w 6:z 6:y 6:x ( 24bit )
    public static float ToFloat(float x, float y, float z, float w) {
        x = x < 0.0f ? 0.0f : 1.0f < x ? 1.0f : x;
        y = y < 0.0f ? 0.0f : 1.0f < y ? 1.0f : y;
        z = z < 0.0f ? 0.0f : 1.0f < z ? 1.0f : z;
        w = w < 0.0f ? 0.0f : 1.0f < w ? 1.0f : w;

        // All inputs at 1.0 give 63 in each field: 63<<18 + 63<<12 + 63<<6 + 63 = 16777215.
        return (Mathf.FloorToInt(w * 63) << 18)
               + (Mathf.FloorToInt(z * 63) << 12)
               + (Mathf.FloorToInt(y * 63) << 6)
               + Mathf.FloorToInt(x * 63);
    }

    // x,y,z,w : 0.0 ～ 1.0
    // 6:w 6:z 6:y 6:x ( 24bit )
    public static float ToFloat(Vector4 factor) {
        // The clamping here repeats what the four-float overload already does.
        return ToFloat(
            Mathf.Clamp01(factor.x), Mathf.Clamp01(factor.y),
            Mathf.Clamp01(factor.z), Mathf.Clamp01(factor.w));
    }

    // r,g,b: 0.0 ～ 1.0
    // 8:Blue 8:Green 8:Red ( 24bit )
    public static float ToFloat(float x, float y, float z) {
        x = x < 0.0f ? 0.0f : 1.0f < x ? 1.0f : x;
        y = y < 0.0f ? 0.0f : 1.0f < y ? 1.0f : y;
        z = z < 0.0f ? 0.0f : 1.0f < z ? 1.0f : z;

        // Example: (1, 0, 0.5) gives floor(127.5) = 127 for z, so (127<<16) + 0 + 255 = 8323327.
        return (Mathf.FloorToInt(z * 255) << 16)
               + (Mathf.FloorToInt(y * 255) << 8)
               + Mathf.FloorToInt(x * 255);
    }

    // x,y: 0.0 ～ 1.0
    // 12:Green 12:Red ( 24bit )
    public static float ToFloat(float x, float y) {
        x = x < 0.0f ? 0.0f : 1.0f < x ? 1.0f : x;
        y = y < 0.0f ? 0.0f : 1.0f < y ? 1.0f : y;

        // Each 12-bit field ranges from 0 to 4095; (1, 1) gives (4095<<12) + 4095 = 16777215.
        return (Mathf.FloorToInt(y * 4095) << 12) + Mathf.FloorToInt(x * 4095);
    }
}
