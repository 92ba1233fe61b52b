namespace TorneMex
{
    /// <summary>
    /// Direction of an endpoint. eAll puts one device in both the render and the capture list.
    /// </summary>
    internal enum EDataFlow
    {
        eRender,
        eCapture,
        eAll
    }
}
