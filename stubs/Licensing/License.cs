// Stand-in for the host application's framework: licensing facade (licence, product, licence server). The licence
// server cannot be had: it refuses every request. Plain in-memory replacement, not the real host.
namespace Syrofen.LicensingFacade
{
	public class LicensedProduct
	{
		private readonly int m_id;
		private readonly string m_name;

		public LicensedProduct(int id, string name)
		{
			m_id = id;
			m_name = name;
		}

		public int ID
		{
			get { return m_id; }
		}

		public string Name
		{
			get { return m_name; }
		}
	}

	public class ActiveLicense
	{
		private readonly LicensedProduct m_product;
		private readonly bool m_isGranted;
		private readonly int m_requestedProductId;

		public ActiveLicense(LicensedProduct product, bool isGranted, int requestedProductId)
		{
			m_product = product;
			m_isGranted = isGranted;
			m_requestedProductId = requestedProductId;
		}

		// The product the licence was granted for (the "no product" entry, id 0, when nothing was granted).
		public LicensedProduct Product
		{
			get { return m_product; }
		}

		public bool IsGranted
		{
			get { return m_isGranted; }
		}

		public int RequestedProductId
		{
			get { return m_requestedProductId; }
		}
	}

	internal static class LicenseServer
	{
		private static readonly LicensedProduct s_noProduct = new LicensedProduct(0, string.Empty);

		// No licence server is reachable from the stand-in, so nothing is ever granted.
		public static ActiveLicense CheckOut(int productId, string displayVersion, out string message)
		{
			message = string.Format("No licence was granted for product {0} (version {1}): no licence server is available.",
				productId, displayVersion);
			return new ActiveLicense(s_noProduct, false, productId);
		}
	}
}
