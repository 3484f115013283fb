/*
 * Plain holder for one month card's price, product id, diamond amount and discount, all set by the
 * constructor.
 */
using UnityEngine;

public class MonthCardData
{
    public int m_Price = -1;
    public int m_ProductID = -1;
    public int m_DiamondNumber = -1;
    public int m_Discount = -1;

    public MonthCardData(int price, int productid, int diamondNumber, int discount)
    {
        this.m_Price = price;
        this.m_ProductID = productid;
        this.m_DiamondNumber = diamondNumber;
        this.m_Discount = discount;
    }

}
