// Stand-in for Unity's Resolution: a screen size.
namespace UnityEngine
{
    public struct Resolution
    {
        private int m_Width;
        private int m_Height;

        public int width { get { return m_Width; } set { m_Width = value; } }
        public int height { get { return m_Height; } set { m_Height = value; } }
    }
}
