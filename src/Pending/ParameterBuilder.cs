using System;
using System.Reflection;

// The smallest form of ParameterBuilder (a constructor parameter read through a class map of its own) while
// src/a3-neylb-sipbpy_k4aa35s0-go_k43ha_sv_Qna_2_vOg-05-29.cs, which holds it, is left out of the build, so
// that ServiceHost and ComponentRegistry compile. It goes when that file comes in.
internal sealed class ParameterBuilder
{
    private readonly ParameterBinding2 binding;

    public ParameterBuilder(ParameterInfo parameter, ClassMapBase map)
    {
        if (map == null)
        {
            throw new ArgumentNullException(StringTable.Lookup(1354040717));
        }
        this.binding = new ParameterBinding2(parameter, map);
    }

    public ParameterBinding2 Builder()
    {
        return this.binding;
    }

    internal int Position()
    {
        return this.binding.Owner().GetPosition();
    }
}
