namespace Core
{
    /// <summary>
    /// The caller's way to read a script; a missing file throws FileNotFoundException.
    /// </summary>
    public interface IResource
    {
        string OpenText(string filename);
        void Close();
    }
}
