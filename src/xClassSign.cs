using System;

namespace xCore
{
    /// <summary>
    /// Base de uClassSign: nombre y fecha de publicacion de una clase.
    /// </summary>
    public class xClassSign
    {
        private string name;
        private DateTime release;

        public xClassSign(String name_, DateTime release_)
        {
            name = name_;
            release = release_;
        }

        public override string ToString()
        {
            return name;
        }
    }
}
