/*
 * Exposes the directory path that the local database file is created in.
 */
namespace EllaBex
{
    public interface IConfig
    {
        string DiretorioDB { get; }
    }
}
