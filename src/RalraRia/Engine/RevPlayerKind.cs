/*
 * Enumerates player kinds; None comes first, so it is the default value.
 */
namespace RalraRia.Engine
{
    public enum RevPlayerKind { 
        None, 
        Human,
        MinMax,
        AlphaBeta,
        NegaScout,
        NegaCStar,
        MinMaxFSAB
    };
}
