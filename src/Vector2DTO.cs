/*
 * Holds a plain serializable x/y pair that converts to and from a Unity Vector2 and compares by
 * component value. The equality methods, hash code and == / != operators all route through
 * Equals(Vector2DTO), so they agree with one another.
 */
using System;
using UnityEngine;

[Serializable]
public class Vector2DTO : IEquatable<Vector2DTO>
{
    public float x;
    public float y;

    public Vector2DTO() { }

    public Vector2DTO(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public Vector2DTO(Vector2 vector)
    {
        this.x = vector.x;
        this.y = vector.y;
    }

    public Vector2 ToVector2()
    {
        return new Vector2(x, y);
    }

    /// <summary>
    /// Clamps each component on its own and in place, e.g. (1.5, -3) with min -1 and max 1 becomes
    /// (1, -1).
    /// </summary>
    public void ClampValues(float min, float max)
    {
        x = Mathf.Clamp(x, min, max);
        y = Mathf.Clamp(y, min, max);
    }

    // Overridden equals method
    public override bool Equals(object obj)
    {
        return Equals(obj as Vector2DTO);
    }

    // IEquatable<Vector2DTO> interface implementation
    public bool Equals(Vector2DTO other)
    {
        // Mathf.Epsilon is the smallest positive float, so in practice only identical components
        // compare equal.
        return other != null &&
               Math.Abs(x - other.x) < Mathf.Epsilon &&
               Math.Abs(y - other.y) < Mathf.Epsilon;
    }

    // Overridden GetHashCode method for better performance in hashing operations
    public override int GetHashCode()
    {
        unchecked // Allow arithmetic overflow
        {
            int hash = 17;
            // Combines both components, so instances that compare equal produce the same hash.
            hash = hash * 23 + x.GetHashCode();
            hash = hash * 23 + y.GetHashCode();
            return hash;
        }
    }
    public static bool operator ==(Vector2DTO left, Vector2DTO right)
    {
        // A null right side reaches Equals, where other != null re-enters this operator; that call
        // stops at this left-null test.
        if (left is null)
            return right is null;

        return left.Equals(right);
    }

    public static bool operator !=(Vector2DTO left, Vector2DTO right)
    {
        return !(left == right);
    }
}
