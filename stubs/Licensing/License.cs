// Stand-in for the host application's framework: licensing facade (licence, product, licence server). The licence
// server cannot be had: it refuses every request. Plain in-memory replacement, not the real host.
namespace Syrofen.LicensingFacade
{
	public class LicensedProduct
	{
		private readonly int m_id;

		public LicensedProduct(int id)
		{
			m_id = id;
		}

		public int ID
		{
			get { return m_id; }
		}
	}

	public class ActiveLicense
	{
		private readonly LicensedProduct m_product;
		private readonly bool m_isGranted;

		public ActiveLicense(LicensedProduct product, bool isGranted)
		{
			m_product = product;
			m_isGranted = isGranted;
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
	}

	internal static class LicenseServer
	{
		private static readonly LicensedProduct s_noProduct = new LicensedProduct(0);

		// No licence server is reachable from the stand-in, so nothing is ever granted.
		public static ActiveLicense CheckOut()
		{
			return new ActiveLicense(s_noProduct, false);
		}
	}
}
