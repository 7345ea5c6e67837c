/*
 * Turns a StatisticDBModel into a decimal? for one MetricType, in two flavours: HomeReflector
 * reads per-period fields and HomeReflector_05_30 reads the Cumulative* totals for the same
 * metrics. Both throw on a null model, return null for nullable fields that are empty, and hand
 * ratios to DivideSafe. Both answer any unmapped metric with 0 rather than null. Headcounts,
 * percentages, SalesPer and the clocked-in count come from the same non-cumulative fields in both
 * classes, so only sales, checks, guests, labor, hours and ratios differ between them.
 */
using System;
using RealTime.DB.Models;
using RealTime.Enums;
using Core.Extensions;

namespace RealTime.Infrastructure.Metrics
{
	/// <summary>
	/// Keeps no fields, so every result depends only on the model and metric passed to Reflect.
	/// </summary>
	public class HomeReflector : IQuantityReflector<StatisticDBModel>
	{
		public decimal? Reflect(StatisticDBModel statistics, MetricType metric)
		{
			// A null model is treated as a caller error, unlike a null field, which the nullable
			// cases below turn into a null result.
			if (statistics == null)
			{
				throw new ArgumentNullException(nameof(statistics));
			}

			switch (metric)
			{
				// Sales, checks and guests come in actual, forecast and variance triples, each
				// read from its own field. The variance is taken as stored, not computed from the
				// other two.
				case MetricType.Sales:
				{
					return (decimal)statistics.Sales;
				}
				case MetricType.ForecastedSales:
				{
					return (decimal)statistics.ForecastedSales;
				}
				case MetricType.VarSales:
				{
					return (decimal)statistics.VarSales;
				}

				case MetricType.Checks:
				{
					return (decimal)statistics.Checks;
				}
				case MetricType.ForecastedChecks:
				{
					return (decimal)statistics.ForecastedChecks;
				}
				case MetricType.VarChecks:
				{
					return (decimal)statistics.VarChecks;
				}

				case MetricType.Guests:
				{
					return (decimal)statistics.Guests;
				}
				case MetricType.ForecastedGuests:
				{
					return (decimal)statistics.ForecastedGuests;
				}
				case MetricType.VarGuests:
				{
					return (decimal)statistics.VarGuests;
				}

				case MetricType.ActLab:
				{
					return (decimal)statistics.ActLab;
				}
				case MetricType.SchLab:
				{
					return (decimal)statistics.SchLab;
				}
				case MetricType.VarLab:
				{
					return (decimal)statistics.VarLab;
				}

				case MetricType.FohActLab:
				{
					return new decimal(statistics.FohActLab);
				}
				case MetricType.FohSchLab:
				{
					return new decimal(statistics.FohSchLab);
				}
				case MetricType.VarFohLab:
				{
					return new decimal(statistics.VarFohLab);
				}

				case MetricType.BohActLab:
				{
					return new decimal(statistics.BohActLab);
				}
				case MetricType.BohSchLab:
				{
					return new decimal(statistics.BohSchLab);
				}
				case MetricType.VarBohLab:
				{
					return new decimal(statistics.VarBohLab);
				}

				// The decimal constructor takes no nullable argument, so these hour and
				// labor-split fields cannot be null and these metrics never return null.
				case MetricType.ActHrs:
				{
					return new decimal(statistics.ActHrs);
				}
				case MetricType.SchHrs:
				{
					return new decimal(statistics.SchHrs);
				}
				case MetricType.VarHrs:
				{
					return new decimal(statistics.VarHrs);
				}

				case MetricType.FohActHrs:
				{
					return new decimal(statistics.FohActHrs);
				}
				case MetricType.FohSchHrs:
				{
					return new decimal(statistics.FohSchHrs);
				}
				case MetricType.VarFohHrs:
				{
					return new decimal(statistics.VarFohHrs);
				}

				case MetricType.BohActHrs:
				{
					return new decimal(statistics.BohActHrs);
				}
				case MetricType.BohSchHrs:
				{
					return new decimal(statistics.BohSchHrs);
				}
				case MetricType.VarBohHrs:
				{
					return new decimal(statistics.VarBohHrs);
				}

				case MetricType.FohNumber:
				{
					return (decimal)statistics.FohNumber;
				}
				case MetricType.BohNumber:
				{
					return (decimal)statistics.BohNumber;
				}
				case MetricType.MgmtNumber:
				{
					return (decimal)statistics.MgmtNumber;
				}

				// Percent fields are nullable, and an empty one is passed on as null rather than
				// 0. A present value goes through decimal(double), which keeps at most 15
				// significant digits, so 0.1234567890123456 becomes 0.123456789012346; it is not
				// rescaled, so 0.25 stays 0.25.
				case MetricType.ActLaborPercent:
				{
					if (statistics.ActLaborPercent == null)
					{
						return null;
					}
					return new decimal((double)statistics.ActLaborPercent);
				}
				case MetricType.ActFohPercent:
				{
					if (statistics.ActFohPercent == null)
					{
						return null;
					}
					return new decimal((double)statistics.ActFohPercent);
				}
				case MetricType.ActBohPercent:
				{
					if (statistics.ActBohPercent == null)
					{
						return null;
					}
					return new decimal((double)statistics.ActBohPercent);
				}
				case MetricType.SalesPer:
				{
					if (statistics.SalesPer == null)
					{
						return null;
					}
					return new decimal((double)statistics.SalesPer);
				}

				// Ratios are delegated to DivideSafe with the first field as numerator:
				// PercentVarianceSales is Sales over ForecastedSales, and CheckAverage is Sales
				// over Checks. Whatever DivideSafe does with a zero denominator is what the caller
				// sees.
				case MetricType.PercentVarianceSales:
				{
					return statistics.Sales.DivideSafe(statistics.ForecastedSales);
				}
				case MetricType.CheckAverage:
				{
					return statistics.Sales.DivideSafe(statistics.Checks);
				}
				case MetricType.PercentVarianceGuests:
				{
					return statistics.Guests.DivideSafe(statistics.ForecastedGuests);
				}
				// The null check must precede the (long) unwrap, because unwrapping a null
				// Nullable<long> throws InvalidOperationException.
				case MetricType.EmployeesClocked:
				{
					if (statistics.EmployeesClockedIn == null)
					{
						return null;
					}
					return (decimal)(long)statistics.EmployeesClockedIn;
				}

				// Unmapped metrics, such as ActualNetSales, EarnedHrs or PerPersonAverage in this
				// class, yield a non-null 0, so a caller cannot tell them from a true zero.
				default:
				{
					return default(decimal);
				}
			}
		}
	}

    /// <summary>
    /// Same contract as HomeReflector, but it reports running totals: each sales, checks, guests,
    /// labor and hours metric reads its Cumulative* field. It also adds ActualNetSales, the
    /// earned-hours family and PerPersonAverage, which HomeReflector leaves at 0.
    /// </summary>
    public class HomeReflector_05_30 : IQuantityReflector<StatisticDBModel>
    {
        /// <summary>
        /// Virtual, so a subclass can handle selected metrics itself and defer the rest to this
        /// switch.
        /// </summary>
        public virtual decimal? Reflect(StatisticDBModel statistics, MetricType metric)
        {
            if (statistics == null)
            {
                throw new ArgumentNullException(nameof(statistics));
            }

            switch (metric)
            {
                // The variance values come from CumulativeVar* fields as stored, not from
                // subtracting the cumulative forecast from the cumulative actual.
                case MetricType.Sales:
                {
                        return (decimal)statistics.CumulativeSales;
                }
                case MetricType.ForecastedSales:
                {
                        return (decimal)statistics.CumulativeForecastedSales;
                }
                case MetricType.VarSales:
                {
                        return (decimal)statistics.CumulativeVarSales;
                }
                // ActualNetSales is nullable, and a missing figure returns null. A present value
                // is unwrapped to double and cast to decimal, which throws OverflowException for
                // NaN, infinity or values beyond decimal's range.
                case MetricType.ActualNetSales:
                {
                        if (statistics.ActualNetSales == null)
                        {
                            return null;
                        }
                    return (decimal)(double)statistics.ActualNetSales;
                }

                case MetricType.Checks:
                {
                        return (decimal)statistics.CumulativeChecks;
                }
                case MetricType.ForecastedChecks:
                {
                        return (decimal)statistics.CumulativeForecastedChecks;
                }
                case MetricType.VarChecks:
                {
                        return (decimal)statistics.CumulativeVarChecks;
                }

                case MetricType.Guests:
                {
                        return (decimal)statistics.CumulativeGuests;
                }
                case MetricType.ForecastedGuests:
                {
                        return (decimal)statistics.CumulativeForecastedGuests;
                }
                case MetricType.VarGuests:
                {
                        return (decimal)statistics.CumulativeVarGuests;
                }

                case MetricType.ActLab:
                {
                        return (decimal)statistics.CumulativeActLab;
                }
                case MetricType.SchLab:
                {
                        return (decimal)statistics.CumulativeSchLab;
                }
                case MetricType.VarLab:
                {
                        return (decimal)statistics.CumulativeVarLab;
                }

                case MetricType.FohActLab:
                {
                        return new decimal(statistics.CumulativeFohActLab);
                }
                case MetricType.FohSchLab:
                {
                        return new decimal(statistics.CumulativeFohSchLab);
                }
                case MetricType.VarFohLab:
                {
                        return new decimal(statistics.CumulativeVarFohLab);
                }

                case MetricType.BohActLab:
                {
                        return new decimal(statistics.CumulativeBohActLab);
                }
                case MetricType.BohSchLab:
                {
                        return new decimal(statistics.CumulativeBohSchLab);
                }
                case MetricType.VarBohLab:
                {
                        return new decimal(statistics.CumulativeVarBohLab);
                }

                case MetricType.ActHrs:
                {
                        return new decimal(statistics.CumulativeActHrs);
                }
                case MetricType.SchHrs:
                {
                        return new decimal(statistics.CumulativeSchHrs);
                }
                case MetricType.VarHrs:
                {
                        return new decimal(statistics.CumulativeVarHrs);
                }

                case MetricType.FohActHrs:
                {
                        return new decimal(statistics.CumulativeFohActHrs);
                }
                case MetricType.FohSchHrs:
                {
                        return new decimal(statistics.CumulativeFohSchHrs);
                }
                case MetricType.VarFohHrs:
                {
                        return new decimal(statistics.CumulativeVarFohHrs);
                }

                case MetricType.BohActHrs:
                {
                        return new decimal(statistics.CumulativeBohActHrs);
                }
                case MetricType.BohSchHrs:
                {
                        return new decimal(statistics.CumulativeBohSchHrs);
                }
                case MetricType.VarBohHrs:
                {
                        return new decimal(statistics.CumulativeVarBohHrs);
                }

                // Headcounts, percentages, SalesPer and EmployeesClocked below read the same
                // per-period fields as HomeReflector, not cumulative ones.
                case MetricType.FohNumber:
                {
                        return (decimal)statistics.FohNumber;
                }
                case MetricType.BohNumber:
                {
                        return (decimal)statistics.BohNumber;
                }
                case MetricType.MgmtNumber:
                {
                        return (decimal)statistics.MgmtNumber;
                }

                case MetricType.ActLaborPercent:
                {
                        if (statistics.ActLaborPercent == null)
                        {
                            return null;
                        }
                        return new decimal((double)statistics.ActLaborPercent);
                }
                case MetricType.ActFohPercent:
                {
                        if (statistics.ActFohPercent == null)
                        {
                            return null;
                        }
                        return new decimal((double)statistics.ActFohPercent);
                }
                case MetricType.ActBohPercent:
                {
                        if (statistics.ActBohPercent == null)
                        {
                            return null;
                        }
                        return new decimal((double)statistics.ActBohPercent);
                }
                case MetricType.SalesPer:
                {
                        if (statistics.SalesPer == null)
                        {
                            return null;
                        }
                        return new decimal((double)statistics.SalesPer);
                }

                // Earned hours are offered both per period (EarnedHrs and its Foh, Boh and
                // variance forms) and as running totals (the Cumulative* forms), each read from
                // its own field.
                case MetricType.EarnedHrs:
                {
                        return new decimal(statistics.EarnedHrs);
                }
                case MetricType.FohEarnedHrs:
                {
                        return new decimal(statistics.FohEarnedHrs);
                }
                case MetricType.BohEarnedHrs:
                {
                        return new decimal(statistics.BohEarnedHrs);
                }
                case MetricType.VarEarnedHrs:
                {
                        return new decimal(statistics.VarEarnedHrs);
                }
                case MetricType.VarFohEarnedHrs:
                {
                        return new decimal(statistics.VarFohEarnedHrs);
                }
                case MetricType.VarBohEarnedHrs:
                {
                        return new decimal(statistics.VarBohEarnedHrs);
                }
                case MetricType.CumulativeEarnedHrs:
                {
                        return new decimal(statistics.CumulativeEarnedHrs);
                }
                case MetricType.CumulativeFohEarnedHrs:
                {
                        return new decimal(statistics.CumulativeFohEarnedHrs);
                }
                case MetricType.CumulativeBohEarnedHrs:
                {
                        return new decimal(statistics.CumulativeBohEarnedHrs);
                }
                case MetricType.CumulativeVarEarnedHrs:
                {
                        return new decimal(statistics.CumulativeVarEarnedHrs);
                }
                case MetricType.CumulativeVarFohEarnedHrs:
                {
                        return new decimal(statistics.CumulativeVarFohEarnedHrs);
                }
                case MetricType.CumulativeVarBohEarnedHrs:
                {
                        return new decimal(statistics.CumulativeVarBohEarnedHrs);
                }
                // Ratios here use the cumulative fields; for example, PerPersonAverage below is
                // CumulativeSales over CumulativeGuests. Zero-denominator behavior is left to
                // DivideSafe.
                case MetricType.PercentVarianceSales:
                {
                        return statistics.CumulativeSales.DivideSafe(statistics.CumulativeForecastedSales);
                    }
                case MetricType.CheckAverage:
                {
                        return statistics.CumulativeSales.DivideSafe(statistics.CumulativeChecks);
                    }
                case MetricType.PercentVarianceGuests:
                {
                        return statistics.CumulativeGuests.DivideSafe(statistics.CumulativeForecastedGuests);
                    }
                // Same guard as HomeReflector: the null check must come before the (long) unwrap,
                // so an empty count returns null instead of throwing.
                case MetricType.EmployeesClocked:
                {
                        if (statistics.EmployeesClockedIn == null)
                        {
                            return null;
                        }
                        return (decimal)(long)statistics.EmployeesClockedIn;
                    }
                case MetricType.PerPersonAverage:
                {
                        return statistics.CumulativeSales.DivideSafe(statistics.CumulativeGuests);
                    }

                // Any other metric returns 0, not null, as in HomeReflector.
                default:
                {
                    return default(decimal);
                }
            }
        }
    }
}
