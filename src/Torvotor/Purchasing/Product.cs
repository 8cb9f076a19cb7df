/*
 * Plain data pairing a product ID with Apple and Google Play product names and a purchasing type.
 */
using UnityEngine.Purchasing;

namespace Torvotor.Purchasing {
    public class Product {

        public Product() { }

        public string ID { get; set; }

        public string ProductNameApple { get; set; }

        public string ProductNameGooglePlay { get; set; }

        public ProductType Type { get; set; }
    }
}
