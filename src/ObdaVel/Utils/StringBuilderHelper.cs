/*
 * Concatenates any number of objects into one string through a single shared StringBuilder; the
 * lock keeps concurrent callers from mixing their parts, and GetPathString is the same call with a
 * capacity of 256.
 */
using System.Text;

namespace ObdaVel.Utils
{
    /// <summary>
    /// Joins the parts of a string (paths, keys, log lines) through one StringBuilder.
    /// </summary>
    public static class StringBuilderHelper
    {
        private static readonly StringBuilder m_builder = new StringBuilder(256);
        private static readonly object m_lock = new object();

        public static string GetString(int capacity, params object[] parts)
        {
            lock (m_lock)
            {
                // Resetting the length reuses the buffer; without it each result would start with
                // the previous one.
                m_builder.Length = 0;
                m_builder.EnsureCapacity(capacity);
                foreach (object part in parts)
                {
                    // A null part appends nothing.
                    m_builder.Append(part);
                }
                return m_builder.ToString();
            }
        }

        public static string GetPathString(params object[] parts)
        {
            return GetString(256, parts);
        }
    }
}
