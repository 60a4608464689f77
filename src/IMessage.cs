/*
 * Message contract with a read-only name, a settable body and a settable type; ToString is
 * redeclared on the interface.
 */
using System;

/// <summary>
/// 消息
/// </summary>
public interface IMessage
{
    string Name { get; }
    object Body { get; set; }
    string Type { get; set; }

    string ToString();
}
