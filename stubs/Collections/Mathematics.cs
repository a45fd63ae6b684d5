// Stand-in for Unity's Mathematics package (Unity.Mathematics); not the real package. The game only
// imports the namespace and uses nothing from it.
namespace Unity.Mathematics
{
    public static class math { }
}
