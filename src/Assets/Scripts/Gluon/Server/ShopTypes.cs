/*
 * Holds an amount of one currency, identified by an integer type code, and prints both as indented
 * lines.
 */
namespace zenmetor.Gluon {
    using UnityEngine;


    public class Currency {

        public Currency(int type, long value) {
            this.type = type;
            this.value = value;
        }
        /// <summary>
        /// The empty constructor leaves type and value at zero.
        /// </summary>
        public Currency() {}

        public int type {
            get; set;
        }
        public long value {
            get; set;
        }

        public override string ToString() {
            string toReturn =
                "    type: " + type + "\n" +
                "    value: " + value;
            return toReturn;
        }
    }

}
