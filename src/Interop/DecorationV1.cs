/*
 * Gives the decoration capability's name, its 1.0 version and the three-delegate tuple type
 * exposed as its contract.
 */
using System;

namespace ZalraRia.Inscribe.Interop;

public static class DecorationV1
{
  public const string Capability = "cyribex.items.decoration";
  public static Type ContractType
    => typeof(Tuple<Func<object, string>, Func<object, string>, Func<object, Tuple<string, string, float, string, string, string>[]>>);
  public static readonly Version Version = new(1, 0);
}
