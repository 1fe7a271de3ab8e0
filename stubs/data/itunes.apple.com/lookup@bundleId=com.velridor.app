{"resultCount":1,"results":[{"bundleId":"com.velridor.app","version":"1.0","currentVersionReleaseDate":"2026-12-01T08:00:00Z"}]}
