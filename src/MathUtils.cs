using System;
using UnityEngine;

/// <summary>
/// 数学工具
/// </summary>
public class MathUtils
{
    /// <summary>
    /// 数学工具
    /// </summary>
    public MathUtils()
    {

    }

    /// <summary>
    /// 生成随机数字
    /// </summary>
    /// <param name="min"></param>
    /// <param name="max"></param>
    /// <returns></returns>
    public static int GetRandomNumber(int min, int max)
    {
        int rnom = 0;
        System.Random rd;
        // A fresh Guid seeds each call, so calls made in quick succession do not share a
        // time-based seed.
        byte[] rands = System.Guid.NewGuid().ToByteArray();
        int seed = System.BitConverter.ToInt32(rands, 0);
        rd = new System.Random(seed);

        // max is inclusive: (1, 6) returns 1 through 6. With max of int.MaxValue, max + 1 wraps
        // negative and Next throws.
        rnom = rd.Next(min, max + 1);

        return rnom;
    }
    /// <summary>
    /// 获取抛物线距离
    /// </summary>
    /// <param name="v"></param>
    /// <param name="a">弧度</param>
    /// <param name="g"></param>
    /// <returns></returns>
    public static float GetParabolaDistance(float v, float a, float g)
    {
        // Range on level ground, with a in radians. v=10, a=π/4, g=9.8 gives about 10.2.
        float distance = v * v * Mathf.Sin(2 * a) / g;
        return distance;
    }
    /// <summary>
    /// 求抛物速度
    /// </summary>
    /// <param name="s">距离</param>
    /// <param name="angle">角度</param>
    /// <param name="g">重力</param>
    /// <param name="h">高度差</param>
    /// <returns></returns>
    public static float GetVelocity(float s, float angle, float g, float h)
    {
        // Angle is in degrees. Solves s = afb·v² + bfa·v with the quadratic formula and returns
        // the positive root.
        float saita = Mathf.Deg2Rad * 2 * angle;
        float siny = Mathf.Sin(saita);
        float afb = siny / g;
        float cosx = Mathf.Cos(Mathf.Deg2Rad * angle);

        float sqrt = Mathf.Sqrt(2 * h / g);
        float bfa = cosx * sqrt;

        float c = -s;
        float r = bfa * bfa - 4 * afb * c;
        float sqrt2 = Mathf.Sqrt(r);
        float va = (-bfa + sqrt2) / (2 * afb);
        return va;
    }

    /// <summary>
    /// 求x^2抛物线初速度
    /// </summary>
    /// <param name="s"></param>
    /// <param name="angle"></param>
    /// <param name="g"></param>
    /// <param name="h"></param>
    /// <returns></returns>
    public static float GetVelocity2(float s, float angle, float g, float h)
    {
        // Angle is in degrees. v = s·(sinθ + √(2gh + sin²θ)) / (2h·cosθ). For example, s=10,
        // angle=0, g=10, h=5 gives 10. An h of 0 divides by zero.
        float saita = Mathf.Deg2Rad * angle;
        float siny = Mathf.Sin(saita);

        float a = 2 * g * h;
        float cosx = Mathf.Cos(saita);
        float b = Mathf.Sqrt(a + (siny * siny));

        float v0 = siny + b;
        float v1 = 2 * h * cosx;
        float v2 = v0 * s;

        float v = v2 / v1;
        return v;
    }

   
}
