/*
 * Pairs a MeshNode position with two integer fields, Travered and Destination.
 */
namespace TankWars.Engine
{
    class Node
    {
        public MeshNode Position;
        public int Travered;
        public int Destination;
    }
}
