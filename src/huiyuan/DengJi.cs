/*
 * Plain data holder with id, name and jifen fields, and no methods.
 */
namespace CRMSystem.huiyuan
{
    class DengJi
    {
        protected internal string id;
        protected internal string name;
        protected internal double jifen;

    }
}
