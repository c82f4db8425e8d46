/*
 * Logs the ad consent choice, then forwards the same flag to GDPRAndroid.ConsentAgree.
 */
using PriveLio.GDPR.Promotion;
using UnityEngine;

namespace PriveLio.GDPR.Promotion
{
    public static class GDPRAgreeAdvertisement
    {
        public static void ConsentAgree(bool isAgreed)
        {
            Debug.Log("PriveLio.GDPR.Promotion.GDPRAgreeAdvertisement::GDPRAgree : " + isAgreed);
            // Logged first, so the choice appears even if this call throws.
            GDPRAndroid.ConsentAgree(isAgreed);
        }
    }
}
