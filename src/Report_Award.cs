/*
 * Holds one serializable reward entry as an integer type and value pair.
 */
using System;

[Serializable]
public sealed class Report_Award
{
    public int type;
    public int value;
}
